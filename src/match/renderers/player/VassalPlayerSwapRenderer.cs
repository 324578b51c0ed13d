/*
 * Points the local player provider at another entity while the local player chooses for a vassal.
 * When SelectingForVassal holds an account, downstream renderers bound to the provider see that
 * vassal's player entity; when it is empty, they see the local player again. The attribute is
 * found once on enable, and its version decides both redraws and re-pointing.
 */
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data.attributes;
using UnityEngine;


namespace iron.match.renderers.player
{
    public class VassalPlayerSwapRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField]
        private SubscriptionProvider localPlayerProvider;

        IronBaseMatch ironMatch;
        ulong cachedVersion;
        ReadOnlyAttribute<AccountID> selectingForVassalAttr;

        protected override void onEnable()
        {
            base.onEnable();
            ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            // The attribute is bound on enable, so the local player entity has to exist by the
            // time this component is enabled.
            selectingForVassalAttr = ironMatch.GetLocalPlayerEntity().GetAttribute<AccountID>(IronAttributes.SelectingForVassal);
        }

        protected override ulong version
        {
            get { return selectingForVassalAttr.Version; }
        }

        protected override void dirtyUpdate()
        {
            // The cached version stops the provider from being reassigned unless the attribute
            // itself has changed since the last assignment.
            if (cachedVersion != selectingForVassalAttr.Version)
            {
                AccountID vassalID = selectingForVassalAttr.Value ?? AccountID.Empty;

                if (vassalID == AccountID.Empty)
                {
                    // An empty or null selection restores the local player as the provider's data.
                    localPlayerProvider.Data = ironMatch.GetLocalPlayerEntity();
                }
                else
                {
                    // Otherwise the provider shows the vassal's player entity, found by account in
                    // the match's animation entities.
                    localPlayerProvider.Data = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(vassalID);
                }

                cachedVersion = selectingForVassalAttr.Version;
            }
        }
    }
}
