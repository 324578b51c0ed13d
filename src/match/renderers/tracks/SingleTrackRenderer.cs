/*
 * Shows one power track as a row of player slots ordered by each player's spot on that track, and
 * animates whether the local player holds the top spot. Start waits for match data, copies the
 * player list and collects each player's spot attribute. Update sums those attributes' versions;
 * when the sum changes, it re-sorts players into the provider slots and reapplies the collapsed
 * state. SetCollapsedState shows only the local player's slot when collapsed and every filled slot
 * when expanded, highlighting the local player in both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using solnerex.core;
using solnerex.core.match;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.tracks
{
  public class SingleTrackRenderer : MonoBehaviour
  {
    private readonly int TOP_IRON_THRONE_HASH = Animator.StringToHash("IronThrone_TopTrack");
    private readonly int TOP_FIEFDOM_HASH = Animator.StringToHash("Fiefdom_TopTrack");
    private readonly int TOP_KINGS_COURT_HASH = Animator.StringToHash("KingsCourt_TopTrack");
    private readonly int LOCAL_PLAYER_HIGHLIGHT = Animator.StringToHash("LocalPlayerHighlighted");

    private enum TrackType
    {
      IronThrone,
      Fiefdom,
      KingsCourt
    }

    [SerializeField] private Animator trackAnimator;
    [SerializeField] private TrackType trackType;
    [SerializeField] private SubscriptionProvider[] providers;
    [SerializeField] private SubscriptionProvider localPlayerProvider;

    private EntityComponent localPlayer;
    private List<EntityComponent> allPlayers;
    /// <summary>
    /// Filled once, in the original player order. Sorting reorders allPlayers but not this list,
    /// which only feeds the version sum.
    /// </summary>
    private List<IAttribute<int?>> slotAttributes;
    
    private ulong cachedVersion;
    private bool currentCollapsedState;

    private IEnumerator Start()
    {
      this.slotAttributes = new List<IAttribute<int?>>(6);
      
      if (Finder.TryFind(out IronBaseMatch match))
      {
        IronMatchData matchData = match.MatchData;

        while (!matchData.Initialized)
          yield return null;
        
        this.allPlayers = new List<EntityComponent>(matchData.AnimationEntities.AllPlayers());

        // The local player comes from a serialized provider, not the match. While Data is null,
        // localPlayer stays null until the version getter sees it set.
        this.localPlayer = this.localPlayerProvider.Data?.TryGetOne<EntityComponent>();
        
        switch (this.trackType)
        {
          case TrackType.IronThrone:
            this.slotAttributes.AddRange(this.allPlayers.Select((player) => player.GetAttribute(IronAttributes.IronThroneSpot)));
            break;
          case TrackType.Fiefdom:
            this.slotAttributes.AddRange(this.allPlayers.Select((player) => player.GetAttribute(IronAttributes.FiefdomSpot)));
            break;
          case TrackType.KingsCourt:
            this.slotAttributes.AddRange(this.allPlayers.Select((player) => player.GetAttribute(IronAttributes.KingsCourtSpot)));
            break;
        }

        // Caching the version before the first draw keeps the next Update from redrawing straight
        // away.
        this.cachedVersion = this.version;
        this.updateTrack();
      }
    }

    public void SetCollapsedState(bool collapsed)
    {
      this.currentCollapsedState = collapsed;
      
      if (collapsed)
      {
        // Only slots up to the player count are checked. A slot stays visible when its data is the
        // local player's composition, so with 4 players and the local player third on the track,
        // slot 2 alone is shown.
        for (int i = 0; i < this.allPlayers.Count; i++)
        {
          SubscriptionProvider provider = this.providers[i];
          provider.gameObject.SetActive(this.localPlayer != null && provider.Data == this.localPlayer.Composition);
          this.providers[i].GetComponent<Animator>().SetBool(LOCAL_PLAYER_HIGHLIGHT, this.localPlayer != null && this.providers[i].Data == this.localPlayer.Composition);
        }

        // Slots past the player count, for example slots 4 and 5 in a 4-player match, are hidden
        // whenever the track is collapsed.
        for (int i = this.allPlayers.Count; i < this.providers.Length; i++)
        {
          this.providers[i].gameObject.SetActive(false);
        }
      }
      else
      {
        for (int i = 0; i < this.providers.Length; i++)
        {
          // Expanded shows every slot holding data, across the full provider array.
          this.providers[i].gameObject.SetActive(this.providers[i].Data != null);
          this.providers[i].GetComponent<Animator>().SetBool(LOCAL_PLAYER_HIGHLIGHT, this.localPlayer != null && this.providers[i].Data == this.localPlayer.Composition);
        }
      }
    }

    private void Update()
    {
      // allPlayers stays null until Start finishes waiting, so the version sum is not read before
      // the attributes are gathered.
      if (this.allPlayers != null && this.cachedVersion != this.version)
      {
        this.cachedVersion = this.version;
        
        this.updateTrack();
        // Reapplied because updateTrack moves players between slots, and the visible and
        // highlighted slots must follow them.
        this.SetCollapsedState(this.currentCollapsedState);
      }
    }

    private void updateTrack()
    {
      // Sorting ascending by spot puts the lowest spot first, so allPlayers[0] is the player
      // checked against the local player for the top-track bool.
      switch (this.trackType)
      {
        case TrackType.IronThrone:
          this.allPlayers.Sort(sortByIronThrone);
          this.trackAnimator.SetBool(TOP_IRON_THRONE_HASH, this.allPlayers[0] == this.localPlayer);
          break;
        case TrackType.Fiefdom:
          this.allPlayers.Sort(sortByFiefdom);
          this.trackAnimator.SetBool(TOP_FIEFDOM_HASH, this.allPlayers[0] == this.localPlayer);
          break;
        case TrackType.KingsCourt:
          this.allPlayers.Sort(sortByKingsCourt);
          this.trackAnimator.SetBool(TOP_KINGS_COURT_HASH, this.allPlayers[0] == this.localPlayer);
          break;
      }

      for (int i = 0; i < this.allPlayers.Count; i++)
      {
        this.providers[i].Data = this.allPlayers[i];
      }
    }

    /// <summary>
    /// A change detector rather than a true version: the sum of every slot attribute's version,
    /// plus 1 when the provider's local player entity differs from the cached one. Reading it also
    /// updates localPlayer as a side effect.
    /// </summary>
    private ulong version
    {
      get
      {
        ulong total = 0;

        foreach (IAttribute<int?> attribute in this.slotAttributes)
        {
          total += attribute.Version;
        }

        if(this.localPlayerProvider.Data != null && this.localPlayerProvider.Data.GetOne<EntityComponent>() != this.localPlayer)
        {
          this.localPlayer = this.localPlayerProvider.Data.GetOne<EntityComponent>();
          total += 1;
        }
        
        return total;
      }
    }
    
    /// <summary>
    /// Ascending comparer: spots 3 and 1 give 2, placing the right-hand player first. A missing
    /// spot counts as 0 and sorts ahead of spot 1. The other two comparers work the same way.
    /// </summary>
    private static int sortByIronThrone(EntityComponent left, EntityComponent right)
    {
      int l = left.GetAttribute(IronAttributes.IronThroneSpot).Value ?? 0;
      int r = right.GetAttribute(IronAttributes.IronThroneSpot).Value ?? 0;

      return l - r;
    }

    private static int sortByFiefdom(EntityComponent left, EntityComponent right)
    {
      int l = left.GetAttribute(IronAttributes.FiefdomSpot).Value ?? 0;
      int r = right.GetAttribute(IronAttributes.FiefdomSpot).Value ?? 0;

      return l - r;
    }
    
    private static int sortByKingsCourt(EntityComponent left, EntityComponent right)
    {
      int l = left.GetAttribute(IronAttributes.KingsCourtSpot).Value ?? 0;
      int r = right.GetAttribute(IronAttributes.KingsCourtSpot).Value ?? 0;

      return l - r;
    }
  }
}
