using Canis.entities;
using UnityEngine;

namespace solnerex.core.match
{
	/// <summary>
	/// Hands the match's entity tree to the components that look for it.
	/// </summary>
	public class EntitiesProvider : MonoBehaviour
	{
		private Entities entities;

		public void Initialize(Entities entities)
		{
			this.entities = entities;
		}
	}
}
