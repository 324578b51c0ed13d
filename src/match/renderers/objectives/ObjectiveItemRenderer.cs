/*
 * Shows one objective entry, with the house icon taken from the serialized house sprite pairs and
 * the score written as plain text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using iron.match.renderers.player;

namespace iron.match.renderers.objectives
{
    public class ObjectiveItemRenderer : VersionedSubscriber<ObjectiveHouseItemData>
    {
        [SerializeField] private HouseSpritePair[] housesprites = null;
        [SerializeField] private Image houseIcon = null;
        [SerializeField] private TMP_Text scoreText = null;

        protected override void dirtyUpdate()
        {
            houseIcon.sprite = HouseSpritePair.GetHouseSprite(housesprites, model.House);
            scoreText.text = model.Score.ToString();
        }
    }
}
