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
	}
}
