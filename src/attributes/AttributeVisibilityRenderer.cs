/*
 * Shows or hides an object from a boolean attribute cast to ReadOnlyAttribute<bool?>, treating a
 * null value as false.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  public class AttributeVisibilityRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.Bool)]
    private int attributeKey;

    [SerializeField]
    private GameObject visibilityObject;
    
    private ReadOnlyAttribute<bool?> attribute;

    protected override void modelChanged()
    {
      attribute = (ReadOnlyAttribute<bool?>)this.model.GetAttribute(attributeKey);
    }

    protected override void dirtyUpdate()
    {
      // SetActive runs only when the active state differs from the value, so an unchanged value
      // causes no activation change.
      if (visibilityObject.gameObject.activeSelf != (attribute.Value ?? false))
      {
        visibilityObject.SetActive(attribute.Value ?? false);
      }
    }

    protected override ulong version
    {
      get { return attribute?.Version ?? 0; }
    }
  }
}
