/*
 * Hands out a config string as a read-only setting. Each read looks the key up again, so it sees
 * the latest loaded file, or else the default.
 */
using solnerex.core.settings;
using solnerex.core.settings.playerPrefs;

namespace solnerex.core.settings.config.definitions
{
	public class StringConfigDefinition : ConfigDefinition
	{
		public readonly string Key;
		private readonly string defaultValue;

		public StringConfigDefinition(string key, string defaultValue)
		{
			Key = key;
			this.defaultValue = defaultValue;
		}

		public PrefSetting<string> Get()
		{
			return new PrefSetting<string>(() => tryRead(Key, out string value) ? value : defaultValue);
		}
	}
}
