/*
 * Supplies a boolean test to the base visibility renderer and evaluates it immediately whenever
 * the model changes.
 */
using Canis.attributes;
using solnerex.core.data.composition;
using UnityEngine;

namespace iron.attributes
{
  public class BoolAttributeConditionRenderer : AttributeConditionRenderer
  {
    [SerializeField]
    private bool hideWhenTrue;

    protected override void modelChanged()
    {
      base.modelChanged();
      dirtyUpdate();
    }

    protected override bool attributeMatches(ReadOnlyAttribute attribute)
    {
      // hideWhenTrue inverts the result; a non-boolean attribute or a null value yields
      // hideWhenTrue itself.
      if (attribute is ReadOnlyAttribute<bool?>
        asBool     &&
        asBool.Value != null)
      {
        return hideWhenTrue ? (bool)asBool.Value == false : (bool)asBool.Value == true;
      }

      return hideWhenTrue;
    }
  }
}
