using System;

namespace solnerex.core.settings.playerPrefs
{
	/// <summary>
	/// What a definition's Get() hands out: the setting itself (Get, Set, Version), which also stands for its current
	/// value wherever a value is expected.
	/// </summary>
	public sealed class PrefSetting<T> : IWritableSetting<T>
	{
		private readonly Func<T> read;
		private readonly Action<T> write;
		private readonly Func<ulong> version;

		public PrefSetting(Func<T> read, Action<T> write = null, Func<ulong> version = null)
		{
			this.read = read;
			this.write = write;
			this.version = version;
		}

		public ulong Version => version?.Invoke() ?? 0;

		public T Get() => read();

		public void Set(T value) => write(value);

		public static implicit operator T(PrefSetting<T> setting) => setting.Get();

		public override string ToString() => Get()?.ToString();
	}
}
