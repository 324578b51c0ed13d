/*
 * Shared scene name constants, plus an extension that appends the phone suffix, so "Lobby" becomes
 * "Lobby_Phone".
 */
namespace iron.scenes
{
	public static class SceneNames
	{
		public static string Lobby = "Lobby";
		public static string Landing = "Landing";
		public static string Playmat = "Playmat";
		public static string RestoreGameToFixed = "RestoreGameToFixed";

		private static string PhoneExtension = "_Phone";

		internal static string WithPhoneExtension(this string sceneName)
		{
			return sceneName + PhoneExtension;
		}
	}
}
