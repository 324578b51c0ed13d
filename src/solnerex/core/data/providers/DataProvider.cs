using UnityEngine;

namespace solnerex.core.data.providers
{
	/// <summary>
	/// A component that holds a model for the views of a scene.
	/// </summary>
	public abstract class DataProvider : MonoBehaviour
	{
	}
}
