using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Canis.attributes;

namespace IronCanis.data.attributes
{
	/// <summary>
	/// The game's attribute definitions, each a public static field here.
	/// </summary>
	public static class IronAttributes
	{
		public static IEnumerable<AttributeDefinition> Definitions =>
			typeof(IronAttributes).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Select(field => field.GetValue(null))
				.OfType<AttributeDefinition>();
	}
}
