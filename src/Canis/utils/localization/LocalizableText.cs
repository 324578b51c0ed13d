namespace Canis.utils.localization
{
	/// <summary>
	/// A text held by its localization key (or, for names, the text itself).
	/// </summary>
	public class LocalizableText
	{
		public static readonly LocalizableText Empty = new LocalizableText(string.Empty);

		public readonly string Key;

		public LocalizableText(string key)
		{
			Key = key;
		}

		public string ID => Key;

		/// <summary>
		/// The text in the loaded locale.
		/// </summary>
		public virtual string DisplayText => L.LT(Key);

		/// <summary>
		/// A plain text gives its key; a text with values gives its shown text, so the values are kept.
		/// </summary>
		public static implicit operator string(LocalizableText text)
		{
			return text?.ToString();
		}

		public override string ToString()
		{
			return Key;
		}
	}
}
