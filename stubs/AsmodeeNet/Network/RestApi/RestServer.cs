// Stand-in for the publisher's web servers (AsmodeeNet REST API): accounts, the games' achievements and the awards granted, kept in-process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsmodeeNet.Network.RestApi
{
    public class RestServer
    {
        private readonly Dictionary<string, User> accounts = new Dictionary<string, User>();

        /// <summary>
        /// Each game's achievements, as its publisher set them up: this game's from the start.
        /// </summary>
        public readonly Dictionary<string, List<GameAchievementGetData>> Achievements = new Dictionary<string, List<GameAchievementGetData>>
        {
            [IronGame] = new List<GameAchievementGetData>
            {
                IronAchievement(1, "Campaign Complete", "Win every scenario of the campaign.", "Campagne terminée", "Gagnez chaque scénario de la campagne."),
                IronAchievement(2, "Group Therapy", "End a game allied to two players at once.", "Thérapie de groupe", "Finissez une partie allié à deux joueurs à la fois."),
                IronAchievement(3, "Heartbroken", "Break an alliance and win the game.", "Cœur brisé", "Rompez une alliance et gagnez la partie.")
            }
        };

        /// <summary>
        /// The id this game is set up under on the publisher's side, the one its client asks with.
        /// </summary>
        private const string IronGame = "YOUR_GAME_ID";

        private static GameAchievementGetData IronAchievement(int id, string name, string description, string frenchName, string frenchDescription) => new GameAchievementGetData
        {
            Id = id,
            Texts = new[]
            {
                new AchievementText { Lang = "en", Name = name, Description = description },
                new AchievementText { Lang = "fr", Name = frenchName, Description = frenchDescription }
            }
        };

        /// <summary>
        /// The award ids granted to each user.
        /// </summary>
        public readonly Dictionary<int, List<int>> Awards = new Dictionary<int, List<int>>();

        /// <summary>
        /// The account of that name, made on first sign-in; a new account owns nothing.
        /// </summary>
        public User Account(string loginName)
        {
            if (!accounts.TryGetValue(loginName, out User user))
            {
                user = new User { UserId = accounts.Count + 1, LoginName = loginName };
                accounts.Add(loginName, user);
            }
            return user;
        }

        internal IEnumerable<GameAchievementGetData> GameAchievements(string game, AchievementType type) =>
            Achievements.TryGetValue(game, out var list) ? list.Where(a => a.Type == type) : Enumerable.Empty<GameAchievementGetData>();

        internal List<int> UserAwards(int userId)
        {
            if (!Awards.TryGetValue(userId, out var awards))
            {
                Awards[userId] = awards = new List<int>();
            }
            return awards;
        }

        /// <summary>
        /// Each leaderboard's scores by user id, keyed "game/leaderboard/period".
        /// </summary>
        public readonly Dictionary<string, Dictionary<int, int>> Leaderboards = new Dictionary<string, Dictionary<int, int>>();

        /// <summary>
        /// The buddy ids of each user.
        /// </summary>
        public readonly Dictionary<int, List<int>> Buddies = new Dictionary<int, List<int>>();

        /// <summary>
        /// A user's buddy was added (true) or removed: user id, buddy id.
        /// </summary>
        public event Action<int, int, bool> BuddyChanged;

        public void SetBuddy(int userId, int buddyId, bool buddy)
        {
            if (!Buddies.TryGetValue(userId, out var buddies))
            {
                Buddies[userId] = buddies = new List<int>();
            }
            if (buddies.Contains(buddyId) != buddy)
            {
                if (buddy)
                {
                    buddies.Add(buddyId);
                }
                else
                {
                    buddies.Remove(buddyId);
                }
                BuddyChanged?.Invoke(userId, buddyId, buddy);
            }
        }

        internal User AccountById(int userId) => accounts.Values.FirstOrDefault(user => user.UserId == userId);

        internal static WebError CheckSignedIn(OAuthGate gate) =>
            gate?.UserDetails == null ? new WebError(401, "not signed in") : null;
    }
}
