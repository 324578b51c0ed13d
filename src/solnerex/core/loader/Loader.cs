using UnityEngine;

namespace solnerex.core.loader
{
	/// <summary>
	/// Loads resources by path.
	/// </summary>
	public static class Loader
	{
		/// <summary>
		/// A copy of the resource under the parent, or null (with a warning) when there is no such
		/// resource.
		/// </summary>
		public static T LoadAndInstantiate<T>(string path, Transform parent) where T : Object
		{
			T resource = Resources.Load<T>(path);
			if (resource == null)
			{
				Debug.LogWarning("Loader: no resource at " + path);
				return null;
			}
			return Object.Instantiate(resource, parent);
		}
	}
}
