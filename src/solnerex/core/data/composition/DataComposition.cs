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

		public DataComposition(params DataComponent[] components)
		{
			this.components = new List<DataComponent>(components);
		}

		/// <summary>
		/// A single component stands for the composition that holds only it.
		/// </summary>
		public static implicit operator DataComposition(DataComponent component)
		{
			return new DataComposition(component);
		}

		public void Add(DataComponent component)
		{
			components.Add(component);
		}

		/// <summary>
		/// The first component of type T; throws when there is none.
		/// </summary>
		public T GetOne<T>() where T : class
		{
			return TryGetOne<T>() ?? throw new KeyNotFoundException("No " + typeof(T).Name + " in the composition");
		}

		/// <summary>
		/// The first component of type T, or null.
		/// </summary>
		public T TryGetOne<T>() where T : class
		{
			foreach (DataComponent component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		public bool TryGetOne<T>(out T found) where T : class
		{
			found = TryGetOne<T>();
			return found != null;
		}
	}
}
