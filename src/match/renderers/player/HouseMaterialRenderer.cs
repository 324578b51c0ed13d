/*
 * Each time the model changes, sets this GameObject's Renderer.sharedMaterial to the material
 * paired with the model's house, treating a null house as Neutral. Setting sharedMaterial assigns
 * the asset itself rather than creating a copy for this renderer.
 */
using solnerex.core.match;
using iron.util;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.player
{
    public class HouseMaterialRenderer : Subscriber<EntityComponent>
    {
        [SerializeField]
        private HouseMaterialPair[] houseMaterials;

        protected override void modelChanged()
        {
            // find the house of the player
            FamilyHouses? family = model.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;
            // When no pair matches, the material is set to null.
            GetComponent<Renderer>().sharedMaterial = HouseMaterialPair.GetHouseMaterial(houseMaterials, family ?? FamilyHouses.Neutral);
        }
    }
}
