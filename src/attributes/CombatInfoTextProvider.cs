/*
 * Exposes LocalizedText for a combat tooltip, which is reassigned on each dirty update from a
 * StringBuilder after the CombatInfo attribute is read from the model. The key fields hold
 * localization keys for the tooltip's units, defense, support, house card and region entries.
 */
using System.Text;
using Canis.attributes;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.data.attributes;

namespace iron.attributes
{
  public class CombatInfoTextProvider : VersionedSubscriber<AttributeDataComponent>
  {
    private string keyUnits = "tooltip.combat.info.Units";
    private string keyDefense = "tooltip.combat.info.Defense";
    private string keySupport = "tooltip.combat.info.Support";
    private string keyHousCard = "tooltip.combat.info.HouseCard";
    private string keyRegion = "tooltip.combat.info.Region";

    public string LocalizedText { get; private set; }
    
    protected override void dirtyUpdate()
    {
      var stringBuilder = new StringBuilder();
      CombatInfo combatInfo = model.GetAttribute<CombatInfo>(IronAttributes.CombatInfo).Value;
      
      LocalizedText = stringBuilder.ToString();
    }
    
  }
}
