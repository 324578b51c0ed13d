/*
 * Selection entity for a unit model. Whenever the model changes, it sets the unit's shared
 * material to match its house. It also exposes hint-animator switches for sea-bridge travel and
 * ship glow.
 */
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.animation;
using iron.match.selection;
using UnityEngine;

namespace iron.match.renderers.unit
{
  public class UnitRenderer : SelectionEntity
  {
    private static readonly int WaterTravel = Animator.StringToHash("WaterTravelON");
    private static readonly int ShipGlow = Animator.StringToHash("ShipGlow");

    [SerializeField] private Renderer unitRenderer;
    [SerializeField] private HouseMaterial[] houseMaterials;
    [SerializeField] private UnitAnimations unitAnimations;

    public UnitAnimations UnitAnimations => this.unitAnimations;

    protected override void modelChanged()
    {
      base.modelChanged();
      FamilyHouses? family = this.model.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;

      if (family.HasValue)
      {
        // The first entry whose house matches wins. No match, or no house on the model, leaves the
        // current material unchanged.
        foreach (HouseMaterial houseMaterial in this.houseMaterials)
        {
          if (houseMaterial.House == family)
          {
            // sharedMaterial assigns the material asset itself rather than a per-renderer
            // instance.
            this.unitRenderer.sharedMaterial = houseMaterial.Material;

            break;
          }
        }
      }
    }

    public void EnableSeaBridgeTravel()
    {
      this.hintAnimator.SetBool(WaterTravel, true);
    }

    public void DisableSeaBridgeTravel()
    {
      this.hintAnimator.SetBool(WaterTravel, false);
    }

    public void EnableSeaBridgeGlow()
    {
      this.hintAnimator.SetBool(ShipGlow, true);
    }

    [System.Serializable]
    private struct HouseMaterial
    {
      public FamilyHouses House;
      public Material Material;
    }
  }
}
