/*
 * Runs the child commands, then compares total attacking and defending support on the playmat's
 * combat info before and after. The first side found to have changed sets the support style,
 * target value and show flag passed to the combat presentation. That side's support progression
 * then drives one combat support FX per entry, with three frames between entries. playSupportFX
 * builds each FX at that side's support node and feeds it the side's combatant ID and the slot
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.logging;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.serialization;
using iron.match.animation;
using iron.match.commands;
using Logging;
using UnityEngine;

namespace iron.match.sequences
{
    public class SupportChangeSequence : IronSequenceCommand
    {
        public SupportChangeSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        [SequenceCommandConstructor("SupportChange")]
        public static SupportChangeSequence Constructor(SequenceID id, string name, IList<Command> sequence)
        {
            return new SupportChangeSequence(id, name, sequence);
        }

        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            // These defaults are used when neither total changed: the presentation then gets
            // Attack, target 0 and false, and no FX play.
            SupportStyle style = SupportStyle.Attack;
            bool toShow = false;


            var playmatEntity = ironMatch.MatchData.AnimationEntities.Playmat;
            // The direct cast throws InvalidCastException if the attribute is not a
            // ReadOnlyAttribute<CombatInfo>.
            var combatInfoAttr = (Canis.attributes.ReadOnlyAttribute<CombatInfo>)playmatEntity.GetAttribute( IronAttributes.CombatInfo );
            // Snapshot taken before the children run, and the attribute is read again afterwards
            // to see their effect.
            int prevAtk = combatInfoAttr.Value.AttackingSupport.TotalSupportAmount();
            int prevDef = combatInfoAttr.Value.DefendingSupport.TotalSupportAmount();

            for (int i = 0; i < sequence.Count; i++)
            {
                var childIter = sequence[i];

                while (childIter.MoveNext())
                {
                    yield return childIter.Current;
                }
            }

            int newAtk = combatInfoAttr.Value.AttackingSupport.TotalSupportAmount();
            int newDef = combatInfoAttr.Value.DefendingSupport.TotalSupportAmount();
            int targetValue = 0;

            bool updateAttackingSupport = false;
            bool updateDefendingSupport = false;

            // Attacking changes take priority over defending ones, and toShow is true only for an
            // increase. Example: attack 2 to 4 gives Attack, 4, true; attack unchanged and defense
            // 3 to 1 gives Defense, 1, false.
            if (prevAtk > newAtk)
            {
                targetValue = newAtk;
                toShow = false;
                updateAttackingSupport = true;
            }
            else if (prevAtk < newAtk)
            {
                toShow = true;
                targetValue = newAtk;
                updateAttackingSupport = true;
            }
            else if (prevDef > newDef)
            {
                targetValue = newDef;
                toShow = false;
                style = SupportStyle.Defense;
                updateDefendingSupport = true;
            }
            else if (prevDef < newDef)
            {
                targetValue = newDef;
                toShow = true;
                style = SupportStyle.Defense;
                updateDefendingSupport = true;
            }

            Finder.FindOrThrow<CombatPresentation>().UpdateSupportValue(style, targetValue, toShow);

            if( updateAttackingSupport )
            {
                // One FX plays per progression entry, and the entry index i becomes the FX's slot.
                var supportProgression = combatInfoAttr.Value.GetAttackingSupportProgression();
                for( var i=0; i<supportProgression.Count; ++i )
                {
                    // The FX enumerator itself is yielded rather than stepped here, which leaves
                    // it to whatever drives this sequence.
                    yield return playSupportFX( isAttackingSupport: true, newSupportAmount: supportProgression[i], i );

                    // with multiple support, we put a slight delay between each support. However, the last one is paired with the support card, which has its own delay
                    if( i < supportProgression.Count-1 )
                    {
                        yield return null;
                        yield return null;
                        yield return null;
                    }
                }
            }
            else if( updateDefendingSupport )
            {
                var supportProgression = combatInfoAttr.Value.GetDefendingSupportProgression();
                for( var i=0; i<supportProgression.Count; ++i )
                {
                    yield return playSupportFX( isAttackingSupport: false, newSupportAmount: supportProgression[i], i );
                    
                    // The same three-frame gap as in the attacking branch, skipped after the last
                    // entry.
                    if( i < supportProgression.Count-1 )
                    {
                        yield return null;
                        yield return null;
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds and steps one combatSupportFX at the chosen side's support node index. It
        /// re-reads the combat info instead of using the caller's snapshot.
        /// </summary>
        private IEnumerator playSupportFX( bool isAttackingSupport, int newSupportAmount, int slot )
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var playmatEntity = ironMatch.MatchData.AnimationEntities.Playmat;
            var combatInfoAttr = (Canis.attributes.ReadOnlyAttribute<CombatInfo>)playmatEntity.GetAttribute( IronAttributes.CombatInfo );
            // A message holding only the supporting combatant's ID, under the EntityIDAttribute
            // key.
            var supportingCombatant = new message();

            supportingCombatant.Add( IronAttributes.EntityIDAttribute.Key, isAttackingSupport ? combatInfoAttr.Value.AttackingCombatant.ID : combatInfoAttr.Value.DefendingCombatant.ID );

            var fxCommand = new IronCanis.networking.messages.effect.IronPlayFXEffect();
            fxCommand.Position = isAttackingSupport ? combatInfoAttr.Value.AttackingSupportNodeIndex : combatInfoAttr.Value.DefendingSupportNodeIndex;
            fxCommand.FX = "combatSupportFX";

            // The callback gives the spawned FX's SubscriptionProvider the combatant message and
            // the slot, so each FX in a progression receives its own index.
            IronPlayFXEffectCommand fxCommandWorker = new IronPlayFXEffectCommand(fxCommand, go=> go.GetComponentInChildren<SubscriptionProvider>().Data = new solnerex.core.data.composition.DataComposition( supportingCombatant, new iron.match.components.SlotComponent { Slot = slot } ));

            while (fxCommandWorker.MoveNext())
            {
                yield return fxCommandWorker.Current;
            }
        }
    }
}
