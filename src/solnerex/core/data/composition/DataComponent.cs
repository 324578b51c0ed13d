namespace solnerex.core.data.composition
{
	/// <summary>
	/// One piece of data held in a DataComposition. Composition is the first composition it was
	/// put in, so a component can reach the data beside it.
	/// </summary>
	public abstract class DataComponent
	{
		public DataComposition Composition { get; internal set; }

		/// <summary>
		/// The first component of type T beside this one; throws when there is none.
		/// </summary>
		public T GetOne<T>() where T : class
		{
			return Composition.GetOne<T>();
		}

		/// <summary>
		/// The first component of type T beside this one, or null (also when in no composition).
		/// </summary>
		public T TryGetOne<T>() where T : class
		{
			return Composition?.TryGetOne<T>();
		}

		/// <summary>
		/// A copy of the component's values, in no composition.
		/// </summary>
		public DataComponent Clone()
		{
			var clone = (DataComponent)MemberwiseClone();
			clone.Composition = null;
			return clone;
		}
	}
}
