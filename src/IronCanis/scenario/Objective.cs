namespace IronCanis.scenario
{
	/// <summary>
	/// An objective of a scenario.
	/// </summary>
	public class Objective
	{
		public int id;
	}
}
