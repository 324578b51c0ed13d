namespace Canis.utils
{
	/// <summary>
	/// A model whose Version goes up each time it is marked dirty, so those who draw it know to redraw.
	/// </summary>
	public abstract class VersionedModel
	{
		private ulong version;

		public virtual ulong Version => version;

		protected void markDirty()
		{
			version++;
		}
	}
}
