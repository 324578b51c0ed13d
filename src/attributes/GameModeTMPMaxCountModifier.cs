/*
 * evaluate is true only when the current match's init data has FeastForCrows set to false.
 */
using solnerex.core;
using IronCanis.match;

namespace iron.attributes
{
  public class GameModeTMPMaxCountModifier : TMPMaxCountModifier
  {
    protected override bool evaluate => !((IronMatchInitData)Finder.FindOrThrow<iron.match.IronBaseMatch>().Match.matchInitData).FeastForCrows;
  }
}
