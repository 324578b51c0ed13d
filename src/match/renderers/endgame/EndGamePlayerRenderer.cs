/*
 * Fills one player's end-of-game row with name, placement, castle, region, supply and throne
 * counts, house crest and house tooltip. The name comes from the player entity, which is found
 * among the match's animation entities by the model's account ID. The counts are read straight
 * from the model. Every field is rewritten on each dirtyUpdate.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using iron.match.components;
using solnerex.core;
using iron.match;
using solnerex.core.match;
using iron.match.renderers.player;
using IronCanis.data;
using iron.moz;
using Canis.utils.localization;

namespace iron.match.renderers.endgame
{
    /// <summary>
    /// This class renders a player's data at the end of the game.
    /// </summary>
    public class EndGamePlayerRenderer : VersionedSubscriber<EndGamePlayerDataComponent>
    {
        #region Public Fields

        [SerializeField] private HouseSpritePair[] houseSprites = null;
        [SerializeField] private Image house = null;
        [SerializeField] private TMP_Text playerName = null;
        [SerializeField] private TMP_Text place = null;
        [SerializeField] private TMP_Text castles = null;
        [SerializeField] private TMP_Text regions = null;
        [SerializeField] private TMP_Text supplies = null;
        [SerializeField] private TMP_Text throne = null;
        [SerializeField] private TextMoz houseTooltip = null;

        #endregion
        
        #region Implemented Abstracts

        /// <summary>
        /// This function is called by the parent class to update the displayed values for the player.
        /// </summary>
        protected override void dirtyUpdate()
        {
            // Throws if no IronBaseMatch can be found; the displayed name comes from this entity's
            // Name attribute, not from the data component.
            var pE = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByAccount(Model.AccountID);
            playerName.text = pE.GetAttribute(Canis.attributes.TCAttributes.Name).Value;
            // Placement builds the localization key, so placement 2 reads "matchend.place.2".
            var placement = L.LT($"matchend.place.{Model.Placement}");
            place.text = placement;
            castles.text = Model.Castles.ToString();
            regions.text = Model.Regions.ToString();
            supplies.text = Model.Supplies.ToString();
            throne.text = Model.Throne.ToString();
            house.sprite = HouseSpritePair.GetHouseSprite(houseSprites, Model.House);

            // Each listed house sets its own tooltip key, and Neutral clears the tooltip with an
            // empty key; a house outside these cases keeps whatever tooltip was set before.
            switch (Model.House)
            {
                case FamilyHouses.Neutral:
                {
                    houseTooltip.SetTooltip("");
                    break;
                }
                case FamilyHouses.Stark:
                {
                    houseTooltip.SetTooltip("house.Stark");
                    break;
                }
                case FamilyHouses.Tyrell:
                {
                    houseTooltip.SetTooltip("house.Tyrell");
                    break;
                }
                case FamilyHouses.Lannister:
                {
                    houseTooltip.SetTooltip("house.lannister");
                    break;
                }
                case FamilyHouses.Martell:
                {
                    houseTooltip.SetTooltip("house.Martell");
                    break;
                }
                case FamilyHouses.Greyjoy:
                {
                    houseTooltip.SetTooltip("house.Greyjoy");
                    break;
                }
                case FamilyHouses.Baratheon:
                {
                    houseTooltip.SetTooltip("house.Baratheon");
                    break;
                }
                case FamilyHouses.Arryn:
                {
                    houseTooltip.SetTooltip("house.Arryn");
                    break;
                }
            }
        }

        #endregion
    }
}
