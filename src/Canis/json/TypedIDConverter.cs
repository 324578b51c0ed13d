using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Canis.utils.ids;

namespace Canis.json
{
	/// <summary>
	/// Writes an id (AccountID, EntityID, ...) as its number and reads it back as the same kind of id.
	/// </summary>
	public class TypedIDConverter : JsonConverterFactory
	{
		public override bool CanConvert(Type typeToConvert) => typeof(TypedID).IsAssignableFrom(typeToConvert);

		public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
			(JsonConverter)Activator.CreateInstance(typeof(Converter<>).MakeGenericType(typeToConvert));

		private class Converter<T> : JsonConverter<T> where T : TypedID
		{
			public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
				(T)Activator.CreateInstance(typeToConvert, reader.GetInt64());

			public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) => writer.WriteNumberValue(value._ID);
		}
	}
}
