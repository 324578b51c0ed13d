/*
 * Shows or hides the three power tracks in an animator according to the local player's
 * hidden-elements attribute, and forwards collapse and expand animation events to each
 * single-track renderer. Start caches the attribute and sets the player count once. Update
 * re-reads the list only when the attribute's version differs from the cached one, so the three
 * bools are rewritten after each change rather than every frame.
 */
using solnerex.core;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.tracks
{
  public class PowerTracksRenderer : MonoBehaviour
  {
    private readonly int IRON_THRONE_HASH = Animator.StringToHash("IronThroneTrackOff");
    private readonly int FIEFDOM_HASH = Animator.StringToHash("FiefdomsTrackOff");
    private readonly int KINGS_COURT_HASH = Animator.StringToHash("KingsCourtTrackOff");
    private readonly int EXPANDED_HASH = Animator.StringToHash("Expanded");

    [SerializeField] private SingleTrackRenderer[] trackRenderers;
    [SerializeField] private Animator anim;

    private static readonly int Players = Animator.StringToHash("Players");
    private Canis.attributes.ReadOnlyAttribute<System.Collections.Generic.List<VisualElements>> hiddenAttribute;

    /// <summary>
    /// Starts at 0, so the flags are first applied when the attribute's version differs from 0.
    /// </summary>
    private ulong cachedVersion;
    private ulong version => this.hiddenAttribute.Version;
    
    public void Start()
    {
      IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
      solnerex.core.match.EntityComponent localPlayerEntity = match.GetLocalPlayerEntity();
      this.hiddenAttribute = (Canis.attributes.ReadOnlyAttribute<System.Collections.Generic.List<VisualElements>>) localPlayerEntity.GetAttribute(IronAttributes.HiddenElements.Key);
      this.anim.SetInteger(PowerTracksRenderer.Players, match.MatchData.AnimationEntities.AllPlayers().Count);
    }
    
    public void Update()
    {
      // An unset HiddenElements attribute reads empty (no flag set) until it is set; null only
      // when no attribute definition has the key.
      if(this.hiddenAttribute == null)
        return;

      if (this.cachedVersion != this.version)
      {
        this.cachedVersion = this.version;
        
        // A missing animator or a null list skips the writes, but the version is already cached,
        // so the flags wait for the next change.
        if (this.anim != null && this.hiddenAttribute.Value != null)
        {
          bool ironThroneTrackOff = this.hiddenAttribute.Value.Contains(VisualElements.PowerTrackIronThrone);
          bool fiefdomTrackOff = this.hiddenAttribute.Value.Contains(VisualElements.PowerTrackFiefdom);
          bool kingsCourtTrackOff = this.hiddenAttribute.Value.Contains(VisualElements.PowerTrackKingsCourt);
          this.anim.SetBool(IRON_THRONE_HASH, ironThroneTrackOff);
          this.anim.SetBool(FIEFDOM_HASH, fiefdomTrackOff);
          this.anim.SetBool(KINGS_COURT_HASH, kingsCourtTrackOff);
        }
      }
    }

    /// <summary>
    /// Animation event targets. Each one passes the state to every track renderer, which then shows
    /// or hides its player slots.
    /// </summary>
    public void Event_SetCollapsed()
    {
      foreach (SingleTrackRenderer trackRenderer in this.trackRenderers)
      {
        trackRenderer.SetCollapsedState(true);
      }
    }
    
    public void Event_SetExpanded()
    {
      foreach (SingleTrackRenderer trackRenderer in this.trackRenderers)
      {
        trackRenderer.SetCollapsedState(false);
      }
    }

    /// <summary>
    /// Only clears the Expanded bool on this animator. It does not call the track renderers
    /// directly.
    /// </summary>
    public void Collapse() => this.anim.SetBool(this.EXPANDED_HASH, false);
  }
}
