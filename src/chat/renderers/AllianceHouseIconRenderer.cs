using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.chat.components;
using iron.match;
using iron.match.renderers.player;
using UnityEngine;
using UnityEngine.UI;
using static IronCanis.data.IronTypes;

namespace iron.chat.renderers
{
    /// <summary>
    /// Renders the house icon of the requester or receiver of a message.
    /// </summary>
    /// <seealso cref="Subscriber{LogMessageDataComponent}" />
    public class AllianceHouseIconRenderer : Subscriber<LogMessageDataComponent>
    {
        [SerializeField]
        private HouseSpritePair[] spritePairs;
        
        [SerializeField]
        private Image houseImage;

        /// <summary>
        /// Flag indicating that the image is for the requester or receiver.
        /// </summary>
        [SerializeField]
        private bool isRequester;

        protected override void modelChanged()
        {
            base.modelChanged();

            // Which side of the message this icon shows is chosen per instance in the inspector,
            // so one prefab can carry a requester icon and a receiver icon.
            AccountID playerId = isRequester ? model.Requester : model.Receiver;
            EntityComponent player = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByAccount(playerId);

            // A player not found among the animation entities leaves the previous sprite in place
            // rather than clearing it.
            if (player != null)
            {
                // A player with no house attribute value falls back to FamilyHouses.None, so the
                // sprite lookup always gets a defined key.
                FamilyHouses house = player.GetAttribute(IronAttributes.House).Value ?? FamilyHouses.None;
                houseImage.sprite = HouseSpritePair.GetHouseSprite(spritePairs, house);
            }
        }
    }
}
