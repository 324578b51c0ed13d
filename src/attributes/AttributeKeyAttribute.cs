using UnityEngine;

namespace iron.attributes
{
  /// <summary>
  /// Marked to allow data typing in the inspector.
  /// </summary>
  public class AttributeKeyAttribute : PropertyAttribute
  {
    public enum AttributeValueType
    {
      All,
      String,
      Bool,
      Int
    }

    public readonly AttributeValueType AttributeType;

    public AttributeKeyAttribute(AttributeValueType attributeType = AttributeValueType.All)
    {
      AttributeType = attributeType;
    }
  }
}
