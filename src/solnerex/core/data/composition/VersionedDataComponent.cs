namespace solnerex.core.data.composition
{
	/// <summary>
	/// Data whose Version goes up each time it is marked dirty, so subscribers know to redraw.
	/// </summary>
	public abstract class VersionedDataComponent : DataComponent
	{
		private ulong version;

		public virtual ulong Version => version;

		protected void markDirty()
		{
			version++;
		}
	}
}
