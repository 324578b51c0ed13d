/*
 * Works out how much support moved between the attacking and defending sides while running the
 * child commands, then passes the two deltas to the combat presentation. Each child carrying a
 * CombatInfo value is inspected and compared with the combat info read before the loop. The child
 * is run after it has been inspected.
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
using iron.match.commands;
using Canis.attributes;

namespace iron.match.sequences
{
    public class StealSupportSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("StealSupport")]
        public StealSupportSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var playmatEntity = ironMatch.MatchData.AnimationEntities.Playmat;
            var combatInfoAttr = (ReadOnlyAttribute<CombatInfo>)playmatEntity.GetAttribute( IronAttributes.CombatInfo );
            // Captured once and not refreshed per child, so every CombatInfo child is compared
            // with the starting value and the last one decides the deltas.
            var currentCombatInfo = combatInfoAttr.Value;
            int attackerDelta = 0;
            int defenderDelta = 0;

            for (int i = 0; i < sequence.Count; ++i)
            {
                var seq = sequence[i];

                var attrModCommand = seq as AttributeModifiedCommand;
                CombatInfo newCombatInfo;
                // The assignment inside the condition extracts the new CombatInfo. Children whose
                // attribute value is not a CombatInfo are only run.
                if (attrModCommand != null && (newCombatInfo = attrModCommand.Attribute.Value as CombatInfo) != null)
                {
                    var prevAtk = currentCombatInfo.AttackingSupport.TotalSupportAmount();
                    var newAtk = newCombatInfo.AttackingSupport.TotalSupportAmount();
                    var prevDef = currentCombatInfo.DefendingSupport.TotalSupportAmount();
                    var newDef = newCombatInfo.DefendingSupport.TotalSupportAmount();

                    // The checks go in order and the first difference wins. Example: attack 4 to 2
                    // gives attackerDelta -2 and defenderDelta 2; with attack unchanged, defense 3
                    // to 5 gives attackerDelta -2 and defenderDelta 2.
                    if (prevAtk > newAtk)
                    {
                        var delta = prevAtk - newAtk;
                        attackerDelta = -delta;
                        defenderDelta = delta;
                    }
                    else if (prevAtk < newAtk)
                    {
                        var delta = newAtk - prevAtk;
                        defenderDelta = -delta;
                        attackerDelta = delta;
                    }
                    else if (prevDef > newDef)
                    {
                        var delta = prevDef - newDef;
                        defenderDelta = -delta;
                        attackerDelta = delta;
                    }
                    else if (prevDef < newDef)
                    {
                        var delta = newDef - prevDef;
                        attackerDelta = -delta;
                        defenderDelta = delta;
                    }
                }
                while (seq.MoveNext())
                {
                    yield return seq.Current;
                }
            }

            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();
            // Both deltas stay 0 when no CombatInfo child changed either total.
            combatPresentation.HandleStealSupport(attackerDelta, defenderDelta);
        }
    }
}
