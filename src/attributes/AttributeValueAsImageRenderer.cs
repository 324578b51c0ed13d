/*
 * Shows an integer attribute as one sprite from an array: modelChanged casts the looked-up
 * attribute to ReadOnlyAttribute<int?>, and dirtyUpdate picks the sprite for its value.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;
using UnityEngine.UI;

namespace iron.attributes
{
  public class AttributeValueAsImageRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.Int)]
    private int attributeKey;
    
    [SerializeField]
    private Sprite[] valueSprites;

    [SerializeField]
    private Image valueImage;
    
    private ReadOnlyAttribute<int?> attribute;
    
    [SerializeField]
    private bool oneBased = true;
        
    protected override void modelChanged()
    {
      attribute = (ReadOnlyAttribute<int?>)this.model.GetAttribute(attributeKey);
    }
    
    protected override void dirtyUpdate()
    {
      int? currentValue = attribute.Value;
      // A null value leaves the current sprite in place.
      if (!currentValue.HasValue)
      {
        return;
      }
      // With oneBased set, value 1 maps to index 0; the index is clamped, so with 4 sprites a
      // value of 9 shows index 3 and a value of 0 shows index 0.
      int newValue = Mathf.Clamp(currentValue.Value - (oneBased ? 1 : 0), 0 , valueSprites.Length - 1);
      valueImage.sprite = valueSprites[newValue];
    }

    protected override ulong version
    {
      get { return attribute?.Version ?? 0; }
    }
  }
}
