/*
 * Shows a small house icon on a player who is a vassal. It watches only the player's IsVassalTo
 * attribute, then looks up the overlord's player entity in the running match and picks the sprite
 * for that player's house. The image is hidden for players who are not vassals.
 */
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.player
{
    public class VassalIconRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private Image houseImage;

        [SerializeField]
        private HouseSpritePair[] houseSprites;

        ReadOnlyAttribute<AccountID> isVassalToAttr;

        protected override void modelChanged()
        {
            base.modelChanged();
            // The attribute is cached whenever the model changes, because the version and
            // dirtyUpdate both read it directly.
            isVassalToAttr = model.GetAttribute<AccountID>(IronAttributes.IsVassalTo);
        }

        protected override ulong version
        {
            // Only the IsVassalTo attribute's version is used, so changes to other model data do
            // not trigger a redraw.
            get { return isVassalToAttr.Version; }
        }

        protected override void dirtyUpdate()
        {
            // A null account is treated as empty, meaning the player is not a vassal.
            AccountID vassalToID = isVassalToAttr.Value ?? AccountID.Empty;
            bool isVassal = vassalToID != AccountID.Empty;

            houseImage.gameObject.SetActive(isVassal);

            if (isVassal)
            {
                EntityComponent vassalTo = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByAccount(vassalToID);
                FamilyHouses? vassalHouse = vassalTo.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;
                // If the overlord's house is null, the enum's default value is used for the sprite
                // lookup.
                houseImage.sprite = HouseSpritePair.GetHouseSprite(houseSprites, vassalHouse.GetValueOrDefault());
            }
        }
    }
}
