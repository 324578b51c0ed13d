namespace solnerex.core.data.composition
{
	/// <summary>
	/// One piece of data held in a DataComposition. Composition is the first composition it was
	/// put in, so a component can reach the data beside it.
	/// </summary>
	public abstract class DataComponent
	{
		public DataComposition Composition { get; internal set; }
	}
}
