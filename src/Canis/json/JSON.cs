using System.Text.Json;

namespace Canis.json
{
	public static class JSON
	{
		public static string ToJSON(object value)
		{
			return JsonSerializer.Serialize(value);
		}
	}
}
