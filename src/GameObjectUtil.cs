using UnityEngine;

/// <summary>
/// Helpers for objects made at run time.
/// </summary>
public static class GameObjectUtil
{
	/// <summary>
	/// A copy of the prefab under the parent at zero local position and rotation and unit scale,
	/// made active when asked.
	/// </summary>
	public static T InstantiateAndZero<T>(T prefab, Transform parent, bool setActive = false) where T : Component
	{
		T copy = Object.Instantiate(prefab, parent, false);
		copy.transform.localPosition = Vector3.zero;
		copy.transform.localRotation = Quaternion.identity;
		copy.transform.localScale = Vector3.one;
		if (setActive)
		{
			copy.gameObject.SetActive(true);
		}
		return copy;
	}
}
