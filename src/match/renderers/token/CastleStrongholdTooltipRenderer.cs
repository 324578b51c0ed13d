/*
 * Once, on Awake, appends a suffix to this object's tooltip key when the match has its
 * FeastForCrows flag set.
 */
using solnerex.core;
using iron.moz;
using UnityEngine;

namespace iron.match.renderers.token
{
  [RequireComponent(typeof(TextMoz))]
  public class CastleStrongholdTooltipRenderer : MonoBehaviour
  {
    private void Awake()
    {
      IronCanis.match.IronMatch match = Finder.FindOrThrow<IronBaseMatch>().Match;

      TextMoz tooltip = this.GetComponent<TextMoz>();
      string affc = match.FeastForCrows ? this.affc : "";
      
      tooltip.SetTooltip($"{tooltip.Tooltip}{affc}");
    }

    private string affc = ".affc";
  }
}
