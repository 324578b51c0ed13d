using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace solnerex.core.sqlite.localization.provider
{
	/// <summary>
	/// Keeps the loaded locale's strings in its SQLite database.
	/// </summary>
	public class SqliteLocaleRepository : MonoBehaviour
	{
		public SqliteDatabase localeDB;

		public void Open(IDatabaseConfig config)
		{
			localeDB = new SqliteDatabase(config);
			localeDB.Open();
			localeDB.Execute("CREATE TABLE IF NOT EXISTS strings (key TEXT PRIMARY KEY, value TEXT NOT NULL)");
		}

		/// <summary>
		/// Replaces every string with the given entries.
		/// </summary>
		public void Replace(IEnumerable<KeyValuePair<string, string>> entries)
		{
			localeDB.Execute("DELETE FROM strings");
			localeDB.ExecuteBatch("INSERT OR REPLACE INTO strings (key, value) VALUES (@key, @value)",
				entries.Select(entry => new[] {("@key", (object)entry.Key), ("@value", (object)entry.Value)}));
		}

		/// <summary>
		/// Lets "key.suffix" entries stand in for "key".
		/// </summary>
		public void Override(string suffix)
		{
			localeDB.Execute("INSERT OR REPLACE INTO strings (key, value) SELECT substr(key, 1, length(key) - length(@suffix)), value FROM strings WHERE key LIKE '%' || @suffix",
				("@suffix", suffix));
		}

		public string Lookup(string key)
		{
			return localeDB.QueryScalar("SELECT value FROM strings WHERE key = @key", ("@key", key)) as string;
		}
	}
}
