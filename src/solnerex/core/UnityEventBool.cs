using System;
using UnityEngine.Events;

namespace solnerex.core
{
	/// <summary>
	/// An event with a bool argument that a component can expose to the scene.
	/// </summary>
	[Serializable]
	public class UnityEventBool : UnityEvent<bool>
	{
	}
}
