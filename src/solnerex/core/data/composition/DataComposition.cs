using System.Collections.Generic;

namespace solnerex.core.data.composition
{
	/// <summary>
	/// A bag of data components, looked up by type.
	/// </summary>
	public class DataComposition
	{
		private readonly List<DataComponent> components;

		public DataComposition(int capacity = 4)
		{
			components = new List<DataComponent>(capacity);
		}

		public void Add(DataComponent component)
		{
			components.Add(component);
		}
	}
}
