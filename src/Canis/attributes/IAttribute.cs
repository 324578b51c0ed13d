namespace Canis.attributes
{
	/// <summary>
	/// One attribute of an entity. Name is the key of its definition; Version goes up with each
	/// change of the value.
	/// </summary>
	public interface IAttribute
	{
		int Name { get; }

		object Value { get; }

		ulong Version { get; }

		/// <summary>
		/// Takes the value of another attribute of the same definition.
		/// </summary>
		void Assign(object value);

		/// <summary>
		/// A separate attribute with the same definition and value.
		/// </summary>
		IAttribute Copy();
	}

	public interface IAttribute<out T> : IAttribute
	{
		new T Value { get; }
	}
}
