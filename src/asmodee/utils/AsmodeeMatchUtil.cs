/*
 * Builds a default public, unrated game configuration for up to six players with no karma or rank
 * minimum. The game is named after the signed-in user. It uses base-game expansion flags with
 * Tides of Battle off, serialised into its Data bytes.
 */
using AsmodeeNet.Foundation;
using Canis.utils.localization;
using com.daysofwonder.@async;
using Google.Protobuf;
using IronCanis.networking.protobuf;
using IronCanis.rulesEngine;

namespace iron.asmodee.utils {
    public static class AsmodeeMatchUtil {
        public static GameConfiguration CreateDefaultPvPMatch() {
            GameConfiguration config = new GameConfiguration();
            
            // Fixed values
            config.FirstPlayer = 1;
            config.GameMode = GameConfiguration.Types.GameMode.Bot2;
            config.Lurkable = false;
            config.MinKarma = 0;
            config.MinRankscore = 0;
            config.MaxPlayers = 6;

            // UserDetails must be non-null here; its login name fills the localised
            // "lobby.defaultName" template.
            string gameName = CoreApplication.Instance.OAuthGate.UserDetails.LoginName;
            config.Name = L.LT("lobby.defaultName", new object[] {gameName});
            
            config.ObservableBy = GameConfiguration.Types.Observers.__NONE;
            config.Private = false;
            config.Rated = false;
            config.RulesEngineVersion = (int)RulesEngineVersion.SOLNEREX;
            config.Timeout = 3600;

            IronGameConfiguration ironIronGameConfiguration = new IronGameConfiguration();
            ironIronGameConfiguration.TidesOfBattle = false;
            ironIronGameConfiguration.ExpansionFlags = IronGameConfiguration.Types.Expansions.Base;
            // Game-specific settings travel as a protobuf-serialised IronGameConfiguration stored
            // in Data.
            config.Data = ironIronGameConfiguration.ToByteString();

            return config;
        }
    }
}
