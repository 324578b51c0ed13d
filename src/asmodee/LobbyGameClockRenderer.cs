/*
 * Writes the game's player clock as a duration into this object's text, or the localized off label
 * when the clock is zero or less.
 */
using Canis.utils.localization;
using solnerex;
using iron.match.create;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyGameClockRenderer : VersionedSubscriber<GameDetailsComponent>
    {
		protected override void dirtyUpdate()
		{
            GetComponent<TMP_Text>().text = model.PlayerClock > 0 ? PlayerClockSetting.DurationToString(model.PlayerClock * 1000) : L.LT("generic.off");
        }
	}
}
