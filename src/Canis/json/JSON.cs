using System.Linq;
using System.Text.Json;
using Canis.attributes;

namespace Canis.json
{
	public static class JSON
	{
		/// <summary>
		/// Ids are written as their number and localizable texts as their key and values; a value's
		/// public fields are written and read as its properties are.
		/// </summary>
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			Converters = { new TypedIDConverter(), new LocalizableTextConverter() },
			IncludeFields = true,
		};

		/// <summary>
		/// A set of attributes is written as its values by their definitions' keys (the form
		/// SerializableAttributes reads back), those holding no value left out (they read back as
		/// unset); pretty writes it indented.
		/// </summary>
		public static string ToJSON(object value, bool pretty = false)
		{
			if (value is ReadOnlyAttributes attributes)
			{
				value = attributes.Where(attribute => attribute.Value != null).ToDictionary(attribute => attribute.Name, attribute => attribute.Value);
			}
			return JsonSerializer.Serialize(value, pretty ? new JsonSerializerOptions(Options) { WriteIndented = true } : Options);
		}

		/// <summary>
		/// The value read from the JSON text; the type's default when the text is not such a value.
		/// </summary>
		public static void Deserialize<T>(string json, out T value)
		{
			try
			{
				value = JsonSerializer.Deserialize<T>(json, Options);
			}
			catch (JsonException)
			{
				value = default;
			}
		}
	}
}
