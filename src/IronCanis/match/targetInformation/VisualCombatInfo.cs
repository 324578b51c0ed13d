namespace IronCanis.match.targetInformation
{
	/// <summary>
	/// The preview of a combat a move would start: its hint colour and the defending strength.
	/// </summary>
	public class VisualCombatInfo
	{
		public string hintType;
		public int strength;
	}
}
