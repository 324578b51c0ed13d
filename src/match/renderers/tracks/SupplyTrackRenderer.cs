/*
 * Places a house sprite for each player into one of several layout groups chosen by that player's
 * supply value, and marks the local player's tier. Start waits for match data, instantiates one
 * sprite per player in the group for its clamped supply, records each supply attribute, and builds
 * a house order from the local player's house. Update sums the supply attributes' versions; when
 * the sum changes, it moves sprites to their new groups in that order and toggles the tier
 * markers.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.renderers.player;
using iron.util;
using UnityEngine;

namespace iron.match.renderers.tracks
{
  public class SupplyTrackRenderer : MonoBehaviour
  {
    [SerializeField] private GameObject housePrefab;
    [SerializeField] private HouseSpritePair[] houseSprites;
    [SerializeField] private Transform[] supplyLayoutGroups;
    [SerializeField] private GameObject[] currentTierObjects;

    /// <summary>
    /// Order in which sprites are reattached. Each is set as the last sibling, so the order within
    /// a group follows this list.
    /// </summary>
    private readonly List<EntityComponent> sortedHouses = new List<EntityComponent>();
    private readonly Dictionary<EntityComponent, GameObject> houseSpriteLookup =
      new Dictionary<EntityComponent, GameObject>();
    private readonly List<Canis.attributes.ReadOnlyAttribute<int?>> supplyAttributes =
      new List<Canis.attributes.ReadOnlyAttribute<int?>>();

    private IronBaseMatch ironMatch;
    private ulong cachedVersion;

    private IEnumerator Start()
    {
      this.ironMatch = Finder.FindOrThrow<IronBaseMatch>();

      while (!this.ironMatch.MatchData.Initialized)
      {
        yield return null;
      }

      foreach (EntityComponent house in this.ironMatch.MatchData.AnimationEntities.AllPlayers())
      {
        var family = house.GetAttribute<FamilyHouses?>(IronAttributes.House).Value;
        var supplyAttribute = house.GetAttribute(IronAttributes.Supply);
        this.supplyAttributes.Add(supplyAttribute);

        int supplyValue = supplyAttribute.Value ?? 0;
        // Supply is clamped to a valid group index. With 5 groups, supply 7 lands in group 4 and a
        // missing value in group 0.
        int supplyIndex = Mathf.Clamp(supplyValue, 0, this.supplyLayoutGroups.Length - 1);

        Sprite houseSprite = HouseSpritePair.GetHouseSprite(this.houseSprites, family ?? 0);
        GameObject spriteObj = GameObject.Instantiate(this.housePrefab, this.supplyLayoutGroups[supplyIndex], false);
        spriteObj.GetComponentInChildren<UnityEngine.UI.Image>().sprite = houseSprite;
        // Dictionary.Add throws if the same entity appears twice in the player list.
        this.houseSpriteLookup.Add(house, spriteObj);
      }
      
      this.sortedHouses.AddRange(this.houseSpriteLookup.Keys);
      // The comparer is given the local player's house, or enum value 0 when unset. Its ascending
      // result is then reversed before use.
      this.sortedHouses.Sort(new FamilyHouseSortComparer(this.ironMatch.GetLocalPlayerEntity().GetAttribute<FamilyHouses?>(IronAttributes.House).Value ?? 0));
      this.sortedHouses.Reverse();
    }

    /// <summary>
    /// Until Start finishes, supplyAttributes is empty and the sum stays 0, matching the initial
    /// cache, so nothing moves.
    /// </summary>
    private void Update()
    {
      ulong totalVersion = this.allVersions();

      if (this.cachedVersion != totalVersion)
      {
        this.cachedVersion = totalVersion;

        // Stays 0 if the local player is not among the sorted houses.
        int localSupply = 0;
        EntityComponent localPlayer = this.ironMatch.GetLocalPlayerEntity();
        
        for (int idx = 0; idx < this.sortedHouses.Count; idx++)
        {
          EntityComponent player = this.sortedHouses[idx];
          var supply = player.GetAttribute(IronAttributes.Supply);
          int supplyValue = supply.Value ?? 0;
          int supplyIndex = Mathf.Clamp(supplyValue, 0, this.supplyLayoutGroups.Length - 1);
          
          Transform newParent = this.supplyLayoutGroups[supplyIndex];
          Transform house = this.houseSpriteLookup[player].transform;

          if (house.parent != newParent)
          {
            house.SetParent(newParent, false);
          }
          
          // Every sprite is sent to the end in list order, so each group's order is rebuilt on
          // every change, not only for sprites that moved.
          house.SetAsLastSibling();

          if (player == localPlayer)
          {
            localSupply = supplyIndex;
          }
        }

        // Tier objects are indexed from the far end. With 4 objects and a local supply index of 1,
        // object 2 is active (4 - 1 - 2 = 1).
        for (int idx = 0; idx < this.currentTierObjects.Length; idx++)
        {
          this.currentTierObjects[idx].SetActive(this.currentTierObjects.Length - 1 - idx == localSupply);
        }
      }
    }

    private ulong allVersions()
    {
      ulong toReturn = 0;

      foreach (Canis.attributes.ReadOnlyAttribute<int?> attribute in this.supplyAttributes)
      {
        toReturn += attribute.Version;
      }

      return toReturn;
    }
  }
}
