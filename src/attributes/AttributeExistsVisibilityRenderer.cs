/*
 * Shows or hides an object according to whether an attribute holds non-empty text, optionally
 * inverted. modelChanged caches the attribute by key, and dirtyUpdate works out visibility again,
 * calling SetActive only when the state differs.
 */
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  /// <summary>
  /// Simple renderer for attributes to drive visibility by type
  /// </summary>
  public class AttributeExistsVisibilityRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.All)]
    private int attributeKey;

    [SerializeField]
    private GameObject visibilityObject;

    [SerializeField]
    private bool inverseVisibility;

    private ReadOnlyAttribute attribute;

    protected override void modelChanged()
    {
      attribute = this.model.GetAttribute(attributeKey);
    }

    protected override void dirtyUpdate()
    {
      var shouldShow = checkAttributeExistenceByType();

      if (inverseVisibility)
      {
        shouldShow = !shouldShow;
      }

      if (visibilityObject.gameObject.activeSelf != shouldShow)
      {
        visibilityObject.gameObject.SetActive(shouldShow);
      }
    }

    private bool checkAttributeExistenceByType()
    {
      // Only a ReadOnlyAttribute<LocalizableText> with a non-empty string counts as present; any
      // other type, or a null attribute, falls through to false.
      switch(attribute)
      {
        case ReadOnlyAttribute<LocalizableText> castAttrString:
          {
            return !string.IsNullOrEmpty(castAttrString.ValueAsString);
          }
      }

      return false;
    }

    protected override ulong version
    {
      // Reports 0 while no attribute is cached.
      get { return attribute?.Version ?? 0; }
    }
  }
}
