/*
 * Passes path combining, file existence checks and file deletion straight to System.IO, under
 * nested classes named like the System.IO types.
 */
namespace solnerex.core.fileio
{
	/// <summary>
	/// File access for every platform.
	/// </summary>
	public static class SOLNEREXFileIO
	{
		public static class Path
		{
			public static string Combine(string first, string second)
			{
				return System.IO.Path.Combine(first, second);
			}
		}

		public static class File
		{
			public static bool Exists(string path)
			{
				return System.IO.File.Exists(path);
			}

			public static void Delete(string path)
			{
				System.IO.File.Delete(path);
			}
		}
	}
}
