/*
 * Shows or hides one object by a condition that subclasses test on a single attribute looked up by
 * key: modelChanged caches the attribute, dirtyUpdate tests it, and version reports the
 * attribute's version.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  public abstract class AttributeConditionRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.All)]
    private int attributeKey;

    [SerializeField]
    private GameObject visibilityObject;

    [SerializeField]
    private int directional;
    
    private ReadOnlyAttribute attribute;

    protected abstract bool attributeMatches(ReadOnlyAttribute attribute);
    
    protected override void modelChanged()
    {
      attribute = this.model.GetAttribute(attributeKey);
    }

    protected sealed override void dirtyUpdate()
    {
      bool match = attributeMatches(attribute);
      
      // A directional value of 0 allows both changes; a positive value only lets a match show the
      // object, and a negative value only lets a non-match hide it.
      bool isDirection = directional == 0 || (directional > 0 == match);
      
      if(visibilityObject != null && visibilityObject.activeSelf != match && isDirection)
      {
        visibilityObject.gameObject.SetActive(match);
      }
    }

    protected sealed override ulong version
    {
      get { return attribute.Version; }
    }
  }
}
