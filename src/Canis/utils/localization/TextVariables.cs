using System.Collections.Generic;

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
