/*
 * Base for components that rewrite rendered text. The default Version of 0 adds nothing to a
 * renderer's version.
 */
using UnityEngine;

namespace iron.attributes
{
	public abstract class TMPAttributeModifier : MonoBehaviour
	{
		public abstract string Modify(string text);
		public virtual ulong Version => 0;
	}
}
