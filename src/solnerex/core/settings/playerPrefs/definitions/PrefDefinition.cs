using Canis.settings;
using solnerex.core.settings;
using UnityEngine;

namespace solnerex.core.settings.playerPrefs.definitions
{
	/// <summary>
	/// A value stored in PlayerPrefs under a key. System prefs are kept per machine, the others per
	/// account through SimpleSettings.AccountPrefFormatter; the namespace is put before the key.
	/// </summary>
	public abstract class PrefDefinition<T>
	{
		public readonly string Key;
		private readonly bool isSystem;
		private readonly T defaultValue;
		private readonly string nameSpace;
		private ulong version;

		protected PrefDefinition(string key, bool isSystem, T defaultValue, string nameSpace)
		{
			Key = key;
			this.isSystem = isSystem;
			this.defaultValue = defaultValue;
			this.nameSpace = nameSpace ?? string.Empty;
		}

		private string storedKey => isSystem ? nameSpace + Key : SimpleSettings.AccountPrefFormatter.Format(nameSpace + Key);

		public static implicit operator T(PrefDefinition<T> definition) => definition.Get();

		public PrefSetting<T> Get()
		{
			return new PrefSetting<T>(() => PlayerPrefs.HasKey(storedKey) ? read(storedKey) : defaultValue, Set, () => version);
		}

		public void Set(T value)
		{
			write(storedKey, value);
			PlayerPrefs.Save();
			version++;
		}

		protected abstract T read(string key);

		protected abstract void write(string key, T value);
	}
}
