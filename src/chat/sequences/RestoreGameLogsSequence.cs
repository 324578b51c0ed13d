/*
 * Runs its child commands to completion in order, yielding every step, then replays each game log
 * stored in its GameLogs attribute as a GameLogEffectMessageCommand. It is declared non-blocking.
 */
using System.Collections.Generic;
using solnerex.core.commands;
using solnerex.core.match.commands;
using iron.match;
using iron.match.commands;
using iron.match.sequences;
using IronCanis.data.attributes;
using IronCanis.match;
using Canis.utils.ids;

namespace iron.chat.sequences
{
    public class RestoreGameLogsSequence : IronSequenceCommand
    {
        //Executes first before any of the game effect game logs get called as effects
        [SequenceCommandConstructor("RestoreGameLogs")]
        public RestoreGameLogsSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
        }

        protected override System.Collections.IEnumerator executeSequence()
        {
            for (int i = 0; i < sequence.Count; i++)
            {
                Command seq = sequence[i];
                while (seq.MoveNext())
                {
                    yield return seq.Current;
                }
            }

            // The attribute is read only after every child command has finished.
            var gameLogs = GetAttribute(IronAttributes.GameLogs).Value;

            for (var i = 0; i < gameLogs.Count; i++)
            {
                var gameLog = gameLogs[i];
                // Each log gets its own command, stepped to the end before the next one starts, so
                // the logs replay in list order.
                var gameLogEffect = new GameLogEffectMessageCommand(gameLog);
                while (gameLogEffect.MoveNext()) yield return gameLogEffect.Current;
            }
        }
        
        public override bool Blocking => false;
    }
}
