/*
 * Opens an SQLite file, seeding it from a prebuilt copy if none exists yet, and resets it when its
 * user_version differs from the config's schema version. Every query method uses the one
 * connection that Open makes.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

namespace solnerex.core.sqlite
{
	/// <summary>
	/// An SQLite database file as its config describes it. A file of another schema version is
	/// started anew.
	/// </summary>
	public class SqliteDatabase
	{
		private readonly IDatabaseConfig config;
		private SqliteConnection connection;

		public SqliteDatabase(IDatabaseConfig config)
		{
			this.config = config;
		}

		public void Open()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(config.DbPath));
			if (config.PrebuiltPath != null && !File.Exists(config.DbPath))
			{
				File.Copy(config.PrebuiltPath, config.DbPath);
			}
			// Pooling is off so that Close really releases the file and the delete below can
			// remove it.
			connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = config.DbPath, Pooling = false }.ToString());
			connection.Open();
			// A new empty file reports user_version 0. On any mismatch, such as 0 against a
			// configured 3, the file is deleted, reopened empty and stamped with the configured
			// version, so its tables must be created again.
			if ((long)QueryScalar("PRAGMA user_version") != config.SchemaVersion)
			{
				connection.Close();
				File.Delete(config.DbPath);
				connection.Open();
				Execute($"PRAGMA user_version = {config.SchemaVersion}");
			}
		}

		public void Execute(string sql, params (string name, object value)[] parameters)
		{
			using SqliteCommand command = createCommand(sql, parameters);
			command.ExecuteNonQuery();
		}

		public object QueryScalar(string sql, params (string name, object value)[] parameters)
		{
			using SqliteCommand command = createCommand(sql, parameters);
			return command.ExecuteScalar();
		}

		public void ExecuteBatch(string sql, IEnumerable<(string name, object value)[]> rows)
		{
			using SqliteTransaction transaction = connection.BeginTransaction();
			foreach (var row in rows)
			{
				Execute(sql, row);
			}
			transaction.Commit();
		}

		public void CloseAndDelete()
		{
			connection?.Close();
			connection = null;
			File.Delete(config.DbPath);
		}

		private SqliteCommand createCommand(string sql, (string name, object value)[] parameters)
		{
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			foreach (var (name, value) in parameters)
			{
				command.Parameters.AddWithValue(name, value);
			}
			return command;
		}
	}
}
