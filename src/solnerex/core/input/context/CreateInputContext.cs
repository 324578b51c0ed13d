using UnityEngine;

namespace solnerex.core.input.context
{
	/// <summary>
	/// Gives its object an input layer, which the owner can move.
	/// </summary>
	public class CreateInputContext : MonoBehaviour
	{
		[SerializeField] private int layer;

		public void UpdateContextLayer(int newLayer)
		{
			layer = newLayer;
		}
	}
}
