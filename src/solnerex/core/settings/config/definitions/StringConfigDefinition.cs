using solnerex.core.settings;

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

		public Setting<string> Get()
		{
			return new Setting<string>(() => tryRead(Key, out string value) ? value : defaultValue);
		}
	}
}
