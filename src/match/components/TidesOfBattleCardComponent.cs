using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data.attributes;

namespace iron.match.components
{
    /// <summary>
    /// Data component for tides of battle card entity.
    /// </summary>
    public class TidesOfBattleCardComponent : VersionedDataComponent
    {
        private readonly bool isAttacker;
        private readonly EntityComponent tidesOfBattlePile;

        public bool ReplacedCard { get; private set; }
        public bool IsAttacker => isAttacker;
        public bool HideCard { get; private set; }
        public EntityComponent Card => tidesOfBattlePile.Children.FirstOrDefault();

        /// <summary>
        /// If the player has no child named TidesOfBattlePile, the pile stays null and Card and
        /// Version will throw.
        /// </summary>
        public TidesOfBattleCardComponent(EntityComponent player, bool isAttacker)
        {
            // Look through the player entities and stash the tides of battle pile for easy reference later.
            foreach (EntityComponent child in player.Children)
            {
                if (child.EntityName == "TidesOfBattlePile")
                {
                    tidesOfBattlePile = child;
                    break;
                }
            }

            this.isAttacker = isAttacker;

            markDirty();
        }

        public void Hide()
        {
            HideCard = true;
            markDirty();
        }

        public void ReplaceCard()
        {
            ReplacedCard = true;
            markDirty();
        }
        
        public override ulong Version
        {
            get
            {
                // The card visibility term is null whenever there is no card, and
                // that null becomes 0.
                return base.Version + tidesOfBattlePile.Version + tidesOfBattlePile.Children.Version + 
                       (tidesOfBattlePile.Children.FirstOrDefault()?.GetAttribute<List<AccountID>>(IronAttributes.VisibleToAccounts).Version ?? 0);
            }
        }
    }
}
