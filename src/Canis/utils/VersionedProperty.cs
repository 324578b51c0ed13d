using System;

namespace Canis.utils
{
	/// <summary>
	/// A value that calls its owner back each time it is set.
	/// </summary>
	public class VersionedProperty<T>
	{
		private readonly Action onChanged;
		private T value;

		public VersionedProperty(Action onChanged)
		{
			this.onChanged = onChanged;
		}

		public T Value
		{
			get => value;
			set
			{
				this.value = value;
				onChanged();
			}
		}
	}
}
