/*
 * Places the localization SQLite database at LocalizationDB.db under the persistent data path,
 * with schema version 1 and no prebuilt path or version.
 */
using solnerex.core.fileio;
using solnerex.core.sqlite;
using solnerex.core.Unity.SOLNEREX;

namespace iron.localization
{
    public class IronLocalizationDatabaseConfig : IDatabaseConfig
    {
        public int SchemaVersion => 1;
        public string DbPath => SOLNEREXFileIO.Path.Combine(SOLNEREXApplication.persistentDataPath, "LocalizationDB.db");
        public string PrebuiltPath => null;
        public string PrebuiltVersion => null;
    }
}
