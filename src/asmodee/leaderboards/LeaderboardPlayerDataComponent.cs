/*
 * Read-only data for one leaderboard row, built either from a top-list entry or from separate
 * values for the local player. Only the top-list constructor calls markDirty; the four-value
 * constructor does not call it.
 */
using AsmodeeNet.Network.RestApi;
using solnerex.core.data.composition;

namespace iron.asmodee.leaderboards {
    public class LeaderboardPlayerDataComponent : VersionedDataComponent {
        private readonly int id;
        public int Id => id;
        
        private readonly int rank;
        public int Rank => rank;

        private readonly string name;
        public string Name => name;
        
        private readonly int score;
        public int Score => score;

        public LeaderboardPlayerDataComponent(GameLeaderboardGetLeaderboardForGameData.Player player) {
            id = player.Id;
            rank = player.Rank;
            name = player.Name;
            score = player.Score;
            
            markDirty();
        }

        public LeaderboardPlayerDataComponent(int id, int rank, string name, int score) {
            this.id = id;
            this.rank = rank;
            this.name = name;
            this.score = score;
        }
    }
}
