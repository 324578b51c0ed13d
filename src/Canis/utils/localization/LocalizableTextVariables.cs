namespace Canis.utils.localization
{
	/// <summary>
	/// A localizable text with the values put in place of its [name] markers when it is shown.
	/// </summary>
	public class LocalizableTextVariables : LocalizableText
	{
		public TextVariables TextVars { get; set; }

		public LocalizableTextVariables(string key, TextVariables textVars = null) : base(key)
		{
			TextVars = textVars;
		}

		/// <summary>
		/// A copy of the text, with its values when it has some.
		/// </summary>
		public LocalizableTextVariables(LocalizableText text) : this(text.Key, (text as LocalizableTextVariables)?.TextVars)
		{
		}

		public override string DisplayText
		{
			get
			{
				string text = base.DisplayText;
				if (TextVars != null)
				{
					foreach (var pair in TextVars.Shown)
					{
						text = text.Replace(pair.Key, pair.Value);
					}
				}
				return text;
			}
		}

		public override string ToString() => DisplayText;
	}
}
