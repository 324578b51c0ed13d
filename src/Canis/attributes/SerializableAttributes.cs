using System.Collections.Generic;
using System.Text.Json;

namespace Canis.attributes
{
	/// <summary>
	/// Attributes in their JSON form: each value by its definition's key.
	/// </summary>
	public class SerializableAttributes : Dictionary<int, JsonElement>
	{
	}
}
