using System.Collections.Generic;
using System.IO;

namespace solnerex.core.settings.config.definitions
{
	/// <summary>
	/// A value read from the config file: "key=value" lines. A missing file or key leaves the
	/// definition's default.
	/// </summary>
	public abstract class ConfigDefinition
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static void InitializeDefaultConfig(string folder, string fileName)
		{
			values.Clear();
			string path = Path.Combine(folder, fileName);
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split(new[] {'='}, 2);
				if (parts.Length == 2)
				{
					values[parts[0].Trim()] = parts[1].Trim();
				}
			}
		}

		protected static bool tryRead(string key, out string value)
		{
			return values.TryGetValue(key, out value);
		}
	}
}
