using System;

namespace Utils
{
	/// <summary>
	/// Enum values from their names.
	/// </summary>
	public static class EnumUtil
	{
		public static T Parse<T>(string name) where T : struct
		{
			return Enum.Parse<T>(name);
		}

		/// <summary>
		/// Sets value and answers true when the text names a value of T; else leaves value as it was.
		/// </summary>
		public static bool TryParse<T>(string name, ref T value) where T : struct
		{
			if (!Enum.TryParse(name, out T parsed))
			{
				return false;
			}
			value = parsed;
			return true;
		}
	}
}
