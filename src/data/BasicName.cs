using solnerex.core.data.composition;

namespace iron.data
{
	/// <summary>
	/// A fixed name text, beside the other data of a prompt or entity.
	/// </summary>
	public class BasicName : VersionedDataComponent
	{
		public BasicName(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
