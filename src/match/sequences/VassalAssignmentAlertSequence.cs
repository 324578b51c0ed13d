/*
 * Runs the vassal-assignment alert. It resolves the commander and the vassal from the sequence's
 * two interaction accounts, plays every child command to completion in order, and then plays
 * "vassalAssignmentFX" at the "westerosFX" anchor, giving the effect's object both players through
 * a callback.
 */
namespace iron.match.sequences
{
    using System.Collections;
    using System.Collections.Generic;

    using solnerex.core.commands;
    using solnerex.core.match.commands;

    using IronCanis.data.attributes;
    using IronCanis.networking.messages.effect;

    using iron.match.renderers.player;

    using UnityEngine;

    using Finder = solnerex.core.Finder;

    public class VassalAssignmentAlertSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("VassalAssignmentAlert")]
        public VassalAssignmentAlertSequence(Canis.utils.ids.SequenceID id, string name, IList<Command> sequence)
                : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // Both players are looked up before any child runs, so they reflect the animation
            // entities as they stand when the sequence starts.
            var ironBaseMatch = Finder.FindOrThrow<IronBaseMatch>();
            var playerAccount1 = this.GetAttribute<Canis.utils.ids.AccountID>(IronAttributes.InteractionPlayer1).Value;
            var commander = ironBaseMatch.MatchData.AnimationEntities.GetPlayerByAccount(playerAccount1);
            var playerAccount2 = this.GetAttribute<Canis.utils.ids.AccountID>(IronAttributes.InteractionPlayer2).Value;
            var vassal = ironBaseMatch.MatchData.AnimationEntities.GetPlayerByAccount(playerAccount2);

            for (var index = 0; index < this.sequence.Count; index++)
            {
                var command = this.sequence[index];

                while (command.MoveNext())
                {
                    yield return command.Current;
                }
            }

            // Given to the FX command; it calls Init on the SetAssignVassalFXData component of the
            // GameObject it receives, passing the players found above.
            void SetFXData(GameObject go)
            {
                go.GetComponent<SetAssignVassalFXData>().Init(commander, vassal);
            }

            var effectMessage = new IronPlayFXEffect
                                {
                                    Anchor      = "westerosFX",
                                    FX          = "vassalAssignmentFX",
                                    ShouldBlock = true
                                };

            // The effect command is stepped to its end here, so the sequence does not finish
            // before it.
            var effectCommand = new IronPlayFXEffectCommand(effectMessage, SetFXData);

            while (effectCommand.MoveNext())
            {
                yield return effectCommand.Current;
            }
        }

        /// <inheritdoc />
        public override bool Blocking => true;
    }
}
