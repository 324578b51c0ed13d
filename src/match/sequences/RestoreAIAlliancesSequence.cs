/*
 * Replays each stored game log message into the playmat chat as a reconnect copy without
 * broadcasting, then finishes in the same step. The child commands are not run.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using Canis.utils.ids;
using IronCanis.data.attributes;
using iron.chat;
using IronCanis.match;

namespace iron.match.sequences
{
    public class RestoreAIAlliancesSequence : IronSequenceCommand
    {
        [SequenceCommandConstructor("RestoreAIAlliances")]
        public RestoreAIAlliancesSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            var chat = Finder.FindOrThrow<PlaymatChatMenu>();
            var msgList = GetAttribute( IronAttributes.GameLogs ).Value;
            foreach( var msg in msgList )
            {
                // The copy returned by WithIsReconnect(true) is routed instead of the original
                // message.
                var submsg = msg.WithIsReconnect( true );
                chat.RouteMessage( submsg, broadcast: false );
            }

            yield break;
        }
    }
}
