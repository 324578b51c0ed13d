    /*
     * Builds save-file paths in a savedGames folder under the persistent data path and recomputes
     * them on each access. SkirmishSavePath equals GetGamePath("Skirmish"), and
     * GetGamePath("intro") yields savedGames/intro.json under that root.
     */
    using solnerex.core.fileio;
    using solnerex.core.Unity.SOLNEREX;
    using System.IO;

    namespace iron.util
    {
        public static class IronPaths
        {
            public static string SkirmishSavePath
            {
                get
                {
                    string savedGamesPath = SOLNEREXFileIO.Path.Combine(SOLNEREXApplication.persistentDataPath, "savedGames");
                    return SOLNEREXFileIO.Path.Combine(savedGamesPath, "Skirmish.json");
                }
            }

            public static string GetGamePath(string scenarioID)
            {
                string savedGamesPath = SOLNEREXFileIO.Path.Combine(SOLNEREXApplication.persistentDataPath, "savedGames");
                return SOLNEREXFileIO.Path.Combine(savedGamesPath, scenarioID + ".json");
            }
        }
    }
