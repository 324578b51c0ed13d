using UnityEngine;

namespace iron.attributes
{
  /// <summary>
  /// Marked to allow data typing in the inspector.
  /// </summary>
  public class EntityNameAttribute : PropertyAttribute
  { 
  }
}
