// Stand-in for the publisher SDK (AsmodeeNet): analytics that record and print each event instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsmodeeNet.Analytics
{
    public class AnalyticsManager
    {
        public readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        public readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();

        private readonly List<object> contexts = new List<object>();

        public void AddContext(object context)
        {
            contexts.Add(context);
        }

        public bool HasContext<T>()
        {
            return contexts.OfType<T>().Any();
        }

        /// <summary>
        /// Throws when no such context is open, as the SDK does.
        /// </summary>
        public T GetContext<T>()
        {
            return contexts.OfType<T>().First();
        }

        public void RemoveContext<T>()
        {
            contexts.RemoveAll(context => context is T);
        }

        public void SetPushPlatform(string platform) => UserProperties["push_platform"] = platform;

        public void SetVersionBuildNumber(string buildNumber) => UserProperties["version_build"] = buildNumber;

        public void SetKarma(int karma) => UserProperties["karma"] = karma;

        public void SetEloRating(int rating) => UserProperties["elo_rating"] = rating;

        public void SetUserProperties(Dictionary<string, object> properties)
        {
            foreach (var property in properties)
            {
                UserProperties[property.Key] = property.Value;
            }
        }

        public void LogEvent(string eventName, Dictionary<string, object> properties)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, properties ?? new Dictionary<string, object>()));
            Console.WriteLine("[Analytics] " + eventName + " " + string.Join(", ", (properties ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
        }
    }

    public class ApplicationAnalyticsContext
    {
    }

    public static class TUTORIAL_STEP
    {
        public enum step_status
        {
            DONE,
            ABORTED
        }
    }

    public static class AnalyticsEvents
    {
        public static void LogAppBootEvent(string step, Dictionary<string, object> extra)
        {
            var properties = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "boot_step", step } };
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("APP_BOOT", properties);
        }

        /// <summary>
        /// Opens the lobby session that later events name.
        /// </summary>
        public static void LogLobbyStartEvent(int connectedPlayers, int playersInLobby, int playersInLobbyGames, int players, int gamesInLobby, int hostedGames)
        {
            var analytics = Foundation.CoreApplication.Instance.AnalyticsManager;
            analytics.RemoveContext<LobbyAnalyticsContext>();
            analytics.AddContext(new LobbyAnalyticsContext());
            analytics.LogEvent("LOBBY_START", lobbyProperties(connectedPlayers, playersInLobby, playersInLobbyGames, players, gamesInLobby, hostedGames));
        }

        public static void LogLobbyStopEvent(int connectedPlayers, int playersInLobby, int playersInLobbyGames, int players, int gamesInLobby, int hostedGames, string reason)
        {
            var analytics = Foundation.CoreApplication.Instance.AnalyticsManager;
            var properties = lobbyProperties(connectedPlayers, playersInLobby, playersInLobbyGames, players, gamesInLobby, hostedGames);
            properties["end_reason"] = reason;
            analytics.LogEvent("LOBBY_STOP", properties);
            analytics.RemoveContext<LobbyAnalyticsContext>();
        }

        private static Dictionary<string, object> lobbyProperties(int connectedPlayers, int playersInLobby, int playersInLobbyGames, int players, int gamesInLobby, int hostedGames)
        {
            var analytics = Foundation.CoreApplication.Instance.AnalyticsManager;
            return new Dictionary<string, object>
            {
                { "lobby_session_id", analytics.GetContext<LobbyAnalyticsContext>().LobbySessionId },
                { "player_count_online", connectedPlayers },
                { "player_count_lobby", playersInLobby },
                { "player_count_lobby_games", playersInLobbyGames },
                { "player_count", players },
                { "game_count_lobby", gamesInLobby },
                { "game_count_hosted", hostedGames }
            };
        }

        /// <summary>
        /// Opens the table session that lasts until its TABLE_STOP.
        /// </summary>
        public static void LogTableStartEvent(string lobbySessionId, string matchSessionId, TABLE_START.launch_method launchMethod, int playerCountSlots, int playerCountHuman, int playerCountAI, int clock, bool rated, bool isPrivate, bool ranked, bool obsRequestAccess, TABLE_START.obs_access obsAccess, bool forcePassRestrict)
        {
            var analytics = Foundation.CoreApplication.Instance.AnalyticsManager;
            analytics.AddContext(new TableAnalyticsContext());
            analytics.LogEvent("TABLE_START", new Dictionary<string, object>
            {
                { "lobby_session_id", lobbySessionId },
                { "match_session_id", matchSessionId },
                { "launch_method", launchMethod.ToString() },
                { "player_count_slots", playerCountSlots },
                { "player_count_human", playerCountHuman },
                { "player_count_ai", playerCountAI },
                { "clock", clock },
                { "rated", rated },
                { "private", isPrivate },
                { "ranked", ranked },
                { "obs_request_access", obsRequestAccess },
                { "obs_access", obsAccess.ToString() },
                { "force_pass_restrict", forcePassRestrict }
            });
        }

        public static void LogTableStopEvent(string reason, int playerCountSlots, int playerCountHuman, int playerCountAI)
        {
            var analytics = Foundation.CoreApplication.Instance.AnalyticsManager;
            analytics.LogEvent("TABLE_STOP", new Dictionary<string, object>
            {
                { "end_reason", reason },
                { "player_count_slots", playerCountSlots },
                { "player_count_human", playerCountHuman },
                { "player_count_ai", playerCountAI }
            });
            analytics.RemoveContext<TableAnalyticsContext>();
        }

        public static void LogTutorialStepEvent(string stepId, float sequenceNumber, TUTORIAL_STEP.step_status status, int elapsedTime, bool tutorialCompleted, Dictionary<string, object> extra = null)
        {
            var properties = new Dictionary<string, object>(extra ?? new Dictionary<string, object>())
            {
                { "step_id", stepId },
                { "step_sequence_number", sequenceNumber },
                { "step_status", status.ToString() },
                { "time_spent", elapsedTime },
                { "tutorial_completed", tutorialCompleted }
            };
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("TUTORIAL_STEP", properties);
        }

        public static void LogMatchStartEvent(string matchSessionId, string lobbySessionId, string gameMode, string mapId, string[] dlcActivated, int playerCountHuman, int playerCountAI, int? playerPosition, string tableState, int? clock, string lang, bool isOnline, bool isTutorial, bool? vsComputer, bool? isPrivate, bool? rated, bool? observable, string difficulty, string challengeId, Dictionary<string, object> extra)
        {
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("MATCH_START", new Dictionary<string, object>(extra ?? new Dictionary<string, object>())
            {
                { "match_session_id", matchSessionId },
                { "lobby_session_id", lobbySessionId },
                { "game_mode", gameMode },
                { "map_id", mapId },
                { "dlc_activated", string.Join(",", dlcActivated) },
                { "player_count_human", playerCountHuman },
                { "player_count_ai", playerCountAI },
                { "player_position", playerPosition },
                { "table_state", tableState },
                { "clock", clock },
                { "lang", lang },
                { "online", isOnline },
                { "tutorial", isTutorial },
                { "private", isPrivate },
                { "rated", rated },
                { "observable", observable }
            });
        }

        public static void LogMatchStopEvent(int playerCountHuman, int playerCountAI, string endReason, MATCH_STOP.player_result? playerResult, int turnCount, Dictionary<string, object> extra)
        {
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("MATCH_STOP", new Dictionary<string, object>(extra ?? new Dictionary<string, object>())
            {
                { "player_count_human", playerCountHuman },
                { "player_count_ai", playerCountAI },
                { "end_reason", endReason },
                { "player_result", playerResult?.ToString() },
                { "turn_count", turnCount }
            });
        }

        public static void LogAchievementUnlockEvent(string achievementId, Dictionary<string, object> extra)
        {
            var properties = new Dictionary<string, object>(extra ?? new Dictionary<string, object>()) { { "achievement_id", achievementId } };
            Foundation.CoreApplication.Instance.AnalyticsManager.LogEvent("ACHIEVEMENT_UNLOCKED", properties);
        }
    }
}
