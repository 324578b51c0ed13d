/*
 * Holds the winner and all player results of a finished match, taking the player list from the
 * given MatchResults and marking itself dirty once at construction.
 */
using solnerex.core.data.composition;
using IronCanis.networking.messages;
using System.Collections.Generic;

namespace iron.match.components
{
    public class EndGameDataComponent : VersionedDataComponent
    {
        public PlayerResults Winner { get; }
        public List<PlayerResults> Players { get; }

        public EndGameDataComponent(MatchResults results, PlayerResults winner)
        {
            Winner = winner;
            // Players refers to the same list object as results.players.
            Players = results.players;

            markDirty();
        }
    }
}
