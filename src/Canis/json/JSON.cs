using System.Text.Json;

namespace Canis.json
{
	public static class JSON
	{
		public static string ToJSON(object value)
		{
			return JsonSerializer.Serialize(value);
		}

		/// <summary>
		/// The value read from the JSON text; the type's default when the text is not such a value.
		/// </summary>
		public static void Deserialize<T>(string json, out T value)
		{
			try
			{
				value = JsonSerializer.Deserialize<T>(json);
			}
			catch (JsonException)
			{
				value = default;
			}
		}
	}
}
