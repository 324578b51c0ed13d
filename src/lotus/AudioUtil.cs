namespace lotus
{
	/// <summary>
	/// Plays the audio plugin's named sounds.
	/// </summary>
	public static class AudioUtil
	{
		public static AudioObject Play(string audioID)
		{
			return AudioController.Play(audioID);
		}

		public static AudioObject Play(string audioID, UnityEngine.Transform parent)
		{
			return AudioController.Play(audioID, parent);
		}
	}
}
