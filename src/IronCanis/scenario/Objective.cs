using IronCanis.data;

namespace IronCanis.scenario
{
	/// <summary>
	/// An objective of a scenario: its text key, the progress made towards its max, and the area it
	/// names (INVALID when none).
	/// </summary>
	public class Objective
	{
		public int id;
		public string locStr;
		public int current;
		public int max;
		public IronNodeIndex area = IronNodeIndex.INVALID;
	}
}
