/*
 * Shows an integer attribute as pips by activating the first N objects of the array, where N is
 * the attribute's value.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  public class AttributeValueAsPipsRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.Int)]
    private int attributeKey;

    [SerializeField]
    private GameObject[] visibilityObjects;

    private ReadOnlyAttribute<int?> attribute;

    protected override void modelChanged()
    {
      attribute = (ReadOnlyAttribute<int?>)this.model.GetAttribute(attributeKey);
    }

    protected override void dirtyUpdate()
    {
      for(int i = 0; i < visibilityObjects.Length; i++)
      {
        // With value 3 and five objects, indices 0–2 are active and 3–4 inactive; a null value
        // compares false, so every pip is hidden.
        visibilityObjects[i].SetActive(i < attribute.Value);
      }
    }

    protected override ulong version
    {
      get { return attribute?.Version ?? 0; }
    }
  }
}
