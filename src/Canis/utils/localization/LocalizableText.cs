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

		public static implicit operator string(LocalizableText text)
		{
			return text?.Key;
		}

		public override string ToString()
		{
			return Key;
		}
	}
}
