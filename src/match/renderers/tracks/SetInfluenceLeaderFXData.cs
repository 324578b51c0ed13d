/*
 * On each enable, finds the leader of one power track, writes a localized description naming that
 * leader, and hands the leader entity to a sibling SubscriptionProvider. The track attribute on
 * the playmat lists houses in power order. The leader is the first house whose player is not a
 * vassal.
 */
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.tracks
{
  public class SetInfluenceLeaderFXData : MonoBehaviour
  {
    /// <summary>
    /// Localization keys, one per track; each is filled with the leader's name as its argument.
    /// </summary>
    private const string IronThroneDescription = "match.influence.ironthrone";
    private const string FiefdomDescription = "match.influence.fiefdoms";
    private const string KingsCourtDescription = "match.influence.kingscourt";

    [SerializeField] private Tracks track;
    [SerializeField] private TMP_Text descriptionText;

    private void OnEnable()
    {
      IronEntities animationEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
      solnerex.core.match.EntityComponent playmat = animationEntities.Playmat;
      Canis.attributes.ReadOnlyAttribute<System.Collections.Generic.List<FamilyHouses>> housesByPower = null;
      var description = "";

      switch (this.track)
      {
        case Tracks.IronThrone:
          housesByPower = playmat.GetAttribute<System.Collections.Generic.List<FamilyHouses>>(IronAttributes.IronThroneTrack);
          description = IronThroneDescription;
          break;
        case Tracks.Fiefdom:
          housesByPower = playmat.GetAttribute<System.Collections.Generic.List<FamilyHouses>>(IronAttributes.FiefdomTrack);
          description = FiefdomDescription;
          break;
        case Tracks.KingsCourt:
          housesByPower = playmat.GetAttribute<System.Collections.Generic.List<FamilyHouses>>(IronAttributes.KingsCourtTrack);
          description = KingsCourtDescription;
          break;
      }
      
      solnerex.core.match.EntityComponent leader = null;
      int idx = 0;
      // Walks the track from the top, skipping vassals. With the order [A, B, C] and A a vassal,
      // the loop stops at B. A missing IsVassal attribute counts as not a vassal.
      do
      {
        leader = animationEntities.GetPlayerByHouse(housesByPower.Value[idx]);
        idx++;
      } while (leader.GetAttribute(IronAttributes.IsVassal)?.Value == true);
      
      descriptionText.text = L.LT(description, leader.GetAttribute(Canis.attributes.TCAttributes.Name).Value);
      
      // Needs a SubscriptionProvider on the same object; its Data is replaced with the leader
      // entity on every enable.
      SubscriptionProvider provider = this.GetComponent<SubscriptionProvider>();
      provider.Data = leader;
    }
  }
}
