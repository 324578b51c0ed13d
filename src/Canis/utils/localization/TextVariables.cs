using System.Collections.Generic;
using System.Linq;

namespace Canis.utils.localization
{
	/// <summary>
	/// The values of a text's [name] markers, by marker.
	/// </summary>
	public class TextVariables
	{
		public readonly Dictionary<string, object> varMap = new Dictionary<string, object>();

		public TextVariables()
		{
		}

		public TextVariables(string name, object value)
		{
			WithObject(name, value);
		}

		public TextVariables WithObject(string name, object value)
		{
			varMap[name] = value;
			return this;
		}

		/// <summary>
		/// The shown text of each marker's value (a localizable value in the loaded locale), by marker.
		/// </summary>
		internal IEnumerable<KeyValuePair<string, string>> Shown => varMap.Select(pair =>
			KeyValuePair.Create(pair.Key, pair.Value is LocalizableText localizable ? localizable.DisplayText : pair.Value?.ToString()));

		public TextVariables Clone()
		{
			var clone = new TextVariables();
			foreach (var pair in varMap)
			{
				clone.varMap[pair.Key] = pair.Value;
			}
			return clone;
		}
	}
}
