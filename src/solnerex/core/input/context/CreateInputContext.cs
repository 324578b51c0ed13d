using UnityEngine;

namespace solnerex.core.input.context
{
	/// <summary>
	/// Gives its object an input context, whose layer the owner can move.
	/// </summary>
	public class CreateInputContext : MonoBehaviour
	{
		[SerializeField] private int layer;

		public InputContext Context { get; private set; }

		private void Awake()
		{
			Context = new InputContext(layer, false);
		}

		public void UpdateContextLayer(int newLayer)
		{
			layer = newLayer;
			if (Context != null)
			{
				Context.Layer = newLayer;
			}
		}
	}
}
