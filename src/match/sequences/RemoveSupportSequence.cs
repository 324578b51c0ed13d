/*
 * Measures total attacking and defending support on the playmat's combat info before and after
 * running the child commands, then reports the change to the combat presentation. The attribute
 * reference is held across the loop, so the second read sees the values the children left behind.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using iron.match.animation;
using IronCanis.data.attributes;
using solnerex.core.data.composition;
using Canis.attributes;

namespace iron.match.sequences
{
    public class RemoveSupportSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("RemoveSupport")]
        public RemoveSupportSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var playmatEntity = ironMatch.MatchData.AnimationEntities.Playmat;
            // The direct cast throws InvalidCastException if the attribute is not a
            // ReadOnlyAttribute<CombatInfo>.
            var combatInfoAttr = (ReadOnlyAttribute<CombatInfo>)playmatEntity.GetAttribute( IronAttributes.CombatInfo );

            int prevAttackingSupport = combatInfoAttr.Value.AttackingSupport.TotalSupportAmount();
            int prevDefendingSupport = combatInfoAttr.Value.DefendingSupport.TotalSupportAmount();

            for(int i=0; i<sequence.Count; ++i)
            {
                var seq = sequence[i];
                while( seq.MoveNext() )
                {
                    yield return seq.Current;
                }
            }
            
            int currentAttackingSupport = combatInfoAttr.Value.AttackingSupport.TotalSupportAmount();
            int currentDefendingSupport = combatInfoAttr.Value.DefendingSupport.TotalSupportAmount();

            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();
            bool attackingSupportLost    = prevAttackingSupport != currentAttackingSupport;
            bool defendingSupportLost    = prevDefendingSupport != currentDefendingSupport;
            // The attacking side wins when both changed. Example: attack 5 to 3 gives 2; attack
            // unchanged and defense 4 to 1 gives 3; nothing changed gives 0 with both flags false;
            // an increase gives a negative count.
            int  supportRemovedCount     = attackingSupportLost ? prevAttackingSupport - currentAttackingSupport : prevDefendingSupport - currentDefendingSupport;
            
            combatPresentation.HandleSupportRemoved( attackingSupportLost, defendingSupportLost, supportRemovedCount);
        }
    }
}
