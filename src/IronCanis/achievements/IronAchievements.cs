namespace IronCanis.achievements
{
	/// <summary>
	/// The game's achievements; the value is the award id on the publisher's server.
	/// </summary>
	public enum IronAchievements
	{
		CampaignComplete = 1,
		GroupTherapy = 2,
		Heartbroken = 3
	}
}
