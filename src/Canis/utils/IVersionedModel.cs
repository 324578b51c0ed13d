namespace Canis.utils
{
	/// <summary>
	/// A model whose Version goes up with each change.
	/// </summary>
	public interface IVersionedModel
	{
		ulong Version { get; }
	}
}
