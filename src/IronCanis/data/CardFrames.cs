namespace IronCanis.data
{
	/// <summary>
	/// The frame a card is drawn with.
	/// </summary>
	public enum CardFrames
	{
		HouseGoal,
		Objective,
		Public,
		PublicObjective,
	}
}
