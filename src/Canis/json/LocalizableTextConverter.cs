using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Canis.utils.localization;

namespace Canis.json
{
	/// <summary>
	/// Writes a localizable text as its key and, when it has some, the shown values of its [name]
	/// markers; reads it back as such a text.
	/// </summary>
	public class LocalizableTextConverter : JsonConverter<LocalizableText>
	{
		public override bool CanConvert(Type typeToConvert) => typeof(LocalizableText).IsAssignableFrom(typeToConvert);

		public override LocalizableText Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			var text = JsonSerializer.Deserialize<Form>(ref reader);
			if (text.Vars == null)
			{
				return new LocalizableText(text.Key);
			}
			var vars = new TextVariables();
			foreach (var pair in text.Vars)
			{
				vars.WithObject(pair.Key, pair.Value);
			}
			return new LocalizableTextVariables(text.Key, vars);
		}

		public override void Write(Utf8JsonWriter writer, LocalizableText value, JsonSerializerOptions options)
		{
			var form = new Form { Key = value.Key };
			if (value is LocalizableTextVariables variables && variables.TextVars != null)
			{
				form.Vars = new Dictionary<string, string>(variables.TextVars.Shown);
			}
			JsonSerializer.Serialize(writer, form);
		}

		private class Form
		{
			public string Key { get; set; }

			public Dictionary<string, string> Vars { get; set; }
		}
	}
}
