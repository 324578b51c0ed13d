/*
 * Fills a leaderboard list for a fixed game and leaderboard name with the top players. When the
 * signed-in user ranks below 20th, it adds an extra row for them at the end. On enable it sends
 * two requests at once: the top list, and, if user details exist, the user's own rank score.
 * Either reply can come first, so two flags and a cached result make whichever callback arrives
 * second spawn the local row. Disable destroys all rows and resets the flags and cache, so the
 * next enable starts fresh.
 */
using AsmodeeNet.Foundation;
using AsmodeeNet.Network;
using AsmodeeNet.Network.RestApi;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.asmodee.leaderboards {
    public class LeaderboardInfo {
        public const string Game = "gotdbg";
        public const string Name = "gotdbg-live";
    }

    public class IronLeaderboards : MonoBehaviour {
        [SerializeField]
        private LeaderboardPlayer playerPrefab;
        
        [SerializeField]
        private Transform playerContainer;
        
        // To make sure we don't spam the spawning
        private bool spawnedLocalPlayer;

        // To make sure the local user is spawned AFTER the top players
        private bool topPlayerDunGot;
        
        private UserLeaderboardData localPlayerLeaderboardData;

        private void OnEnable() {
            fetchLeaderboardData();
        }

        private void OnDisable() {
            GameObjectUtil.DestroyAllChildren(playerContainer, null);
            spawnedLocalPlayer = false;
            topPlayerDunGot = false;
            localPlayerLeaderboardData = null;
        }

        private void fetchLeaderboardData() {
            GameLeaderboardGetLeaderboardForGameEndpoint endpoint =
                                                             new GameLeaderboardGetLeaderboardForGameEndpoint(LeaderboardInfo.Game, LeaderboardInfo.Name, Period.all_time);
            
            endpoint.Execute(onTopPlayersLeaderboardDataReceived);

            User user = CoreApplication.Instance.OAuthGate.UserDetails;

            if (user != null) {
                UserLeaderboardGetRankScoreEndpoint rankScoreEndpoint = 
                    new UserLeaderboardGetRankScoreEndpoint(user.UserId, LeaderboardInfo.Game, LeaderboardInfo.Name, Period.all_time);

                rankScoreEndpoint.Execute(onLocalPlayerLeaderboardDataReceived);
            }
        }

        private void onTopPlayersLeaderboardDataReceived(PaginatedResult<GameLeaderboardGetLeaderboardForGameData.Player> players, WebError error) {
            if (error == null) {
                foreach (var player in players.Elements) {
                    LeaderboardPlayer leaderboardPlayer = Instantiate(playerPrefab, playerContainer);
                    LeaderboardPlayerDataComponent dataComponent = new LeaderboardPlayerDataComponent(player);
                    leaderboardPlayer.GetComponent<SubscriptionProvider>().Data = new DataComposition(dataComponent);
                }

                // If the local result came first, its row is spawned here, after the top rows are
                // built.
                if (spawnedLocalPlayer == false && localPlayerLeaderboardData != null) {
                    spawnLocalPlayerInLeaderboard();
                }
                
                // This is set only on success, so a failed top-list fetch means the local row is
                // never spawned.
                topPlayerDunGot = true;
            }
        }

        private void onLocalPlayerLeaderboardDataReceived(UserLeaderboardData userLeaderboardData, WebError error) {
            // The result is stored even when it is null or came with an error. The top-list
            // callback's null check then covers a failed local fetch.
            localPlayerLeaderboardData = userLeaderboardData;
            if (topPlayerDunGot && userLeaderboardData != null) {
                spawnLocalPlayerInLeaderboard();
            }
        }

        private void spawnLocalPlayerInLeaderboard() {
            // Only a rank above 20 gets its own row: rank 20 adds nothing, and rank 57 adds a row.
            // Otherwise spawnedLocalPlayer stays false.
            if (localPlayerLeaderboardData.Rank > 20) {
                LeaderboardPlayer localPlayerRow = Instantiate(playerPrefab, playerContainer);
                    
                // Move it to where the sun doesn't shine
                localPlayerRow.transform.SetAsLastSibling();
                        
                // Get the nerds
                int id = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
                // The id and name come from the signed-in user's details, and the rank and score
                // from the fetched leaderboard data.
                int rank = localPlayerLeaderboardData.Rank;
                string name = CoreApplication.Instance.OAuthGate.UserDetails.LoginName;
                int score = localPlayerLeaderboardData.Score;
                LeaderboardPlayerDataComponent dataComponent = 
                    new LeaderboardPlayerDataComponent(id, rank, name, score);
                localPlayerRow.GetComponent<SubscriptionProvider>().Data = new DataComposition(dataComponent);
                        
                spawnedLocalPlayer = true;
            }
        }
    }
}
