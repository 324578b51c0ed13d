using solnerex.core.data.composition;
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

	/// <summary>
	/// A copy of the provider's prefab under the parent, zeroed as above, drawing the data given.
	/// </summary>
	public static T InstantiateWithDataComposition<T>(T prefab, Transform parent, DataComposition data, bool setActive = true) where T : SubscriptionProvider
	{
		T copy = InstantiateAndZero(prefab, parent, setActive);
		copy.Data = data;
		return copy;
	}

	/// <summary>
	/// The object's component of type T, added when it has none.
	/// </summary>
	public static T GetComponentForced<T>(this GameObject gameObject) where T : Component
	{
		return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The component of type T on the object of the given component; throws when there is none.
	/// </summary>
	public static T GetComponentOrThrow<T>(Component owner)
	{
		T found = owner.GetComponent<T>();
		return found != null ? found : throw new System.InvalidOperationException(typeof(T).Name + " missing on " + owner.name);
	}

	/// <summary>
	/// Destroys every child of the parent but the one to keep.
	/// </summary>
	public static void DestroyAllChildren(Transform parent, Transform keep = null)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Transform child = parent.GetChild(i);
			if (child != keep)
			{
				Object.Destroy(child.gameObject);
			}
		}
	}
}
