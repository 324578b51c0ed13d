/*
 * Shows one casualty icon, with the sprite looked up from the configured pairs by the model's icon
 * type, plus a count label.
 */
using iron.match.components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.combat
{
    public class CasualtyIconRenderer : VersionedSubscriber<CasualtyIconDataComponent>
    {
        [SerializeField] 
        private Image image = null;
        [SerializeField] 
        private TMP_Text multipleText = null;
        [SerializeField]
        private CasualtyIconPair[] iconPairs;

        protected override void dirtyUpdate()
        {
            // Counts of one or less leave the label blank, while a count of 3 shows "3".
            multipleText.text = (model.Count > 1) ? model.Count.ToString() : string.Empty;
            image.sprite = CasualtyIconPair.GetIconSprite(iconPairs, model.IconType);
        }
    }
}
