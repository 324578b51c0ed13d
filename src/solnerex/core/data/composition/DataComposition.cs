using System.Collections;
using System.Collections.Generic;

namespace solnerex.core.data.composition
{
	/// <summary>
	/// A bag of data components, looked up by type.
	/// </summary>
	public class DataComposition : IEnumerable<DataComponent>
	{
		private readonly List<DataComponent> components;

		public DataComposition(int capacity = 4)
		{
			components = new List<DataComponent>(capacity);
		}

		public DataComposition(params DataComponent[] components)
		{
			this.components = new List<DataComponent>(components.Length);
			foreach (DataComponent component in components)
			{
				Add(component);
			}
		}

		/// <summary>
		/// A component stands for its composition (a new one holding only it when it has none).
		/// </summary>
		public static implicit operator DataComposition(DataComponent component)
		{
			return component == null ? null : component.Composition ?? new DataComposition(component);
		}

		public void Add(DataComponent component)
		{
			components.Add(component);
			component.Composition ??= this;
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
	
		public IEnumerator<DataComponent> GetEnumerator() => components.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
