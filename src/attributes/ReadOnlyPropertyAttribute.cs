/*
 * Empty Unity PropertyAttribute, used as a marker on serialized fields.
 */
using UnityEngine;

namespace iron.attributes
{
	public class ReadOnlyPropertyAttribute : PropertyAttribute { }	
}
