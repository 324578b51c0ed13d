/*
 * Base for renderers that show one attribute as text: modelChanged looks it up by the serialized
 * key, each dirtyUpdate hands its ValueAsString to the subclass's updateText, and version comes
 * from the cached attribute.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  public abstract class AttributeRenderer : VersionedSubscriber<AttributeDataComponent>
  {
    [SerializeField]
    [AttributeKey(AttributeKeyAttribute.AttributeValueType.All)]
    private int attributeKey;

    private ReadOnlyAttribute attribute;

    public ReadOnlyAttribute Attribute
    {
      get { return this.attribute; }
    }
    
    protected override void modelChanged()
    {
      attribute = this.model.GetAttribute(attributeKey);
    }

    protected override void dirtyUpdate()
    {
      updateText(attribute.ValueAsString);
    }

    protected override ulong version
    {
      get { return attribute.Version; }
    }

    protected abstract void updateText(string newText);
    
  }
}
