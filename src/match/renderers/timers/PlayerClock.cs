/*
 * Shows the remaining turn clock of one online human player, fed by clock-status responses from
 * the server connection. modelChanged decides visibility and sends the first clock request.
 * onPlayerClocksReceived, subscribed in onEnable and removed in onDisable, formats the bound
 * player's time, handles an expired clock and starts refreshClock, which waits and then asks the
 * server again. waitingForRefresh allows one pending refresh at a time, and ignoreTimer gives the
 * first response one re-request when it reports an unarmed zero clock.
 */
using Canis;
using Canis.attributes;
using solnerex.core;
using solnerex.core.commands;
using gamelib.match.commands;
using iron.util;
using System.Collections;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using iron.match.renderers.narration.sections;

namespace iron.match.renderers.timers
{
    public class PlayerClock :  Subscriber<solnerex.core.match.EntityComponent>
    {
        [SerializeField]
        TMP_Text clock;
        long gameId;
        int playerId;
        /// <summary>
        /// True while a refreshClock wait is pending; responses arriving then skip the display and
        /// scheduling steps.
        /// </summary>
        bool waitingForRefresh;
        /// <summary>
        /// Starts true and is cleared once a response is handled, so only the first response can
        /// trigger the zero-clock re-request.
        /// </summary>
        bool ignoreTimer = true;
        long localPlayerId;
        /// <summary>
        /// Passed to the time formatter and used to pick the refresh interval: days while whole
        /// days reach this, then hours, then minutes.
        /// </summary>
        [SerializeField]
        int daysThreshold = 1;
        [SerializeField]
        int hoursThreshold = 1;

        protected override void onEnable()
        {
            base.onEnable();
            AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.ClocksStatusRequestReceived += onPlayerClocksReceived;
        }

        protected override void onDisable()
        {
            base.onDisable();
            // Each link is null-checked before unsubscribing; onEnable subscribes without these
            // checks.
            if (AsmodeeNet.Foundation.CoreApplication.Instance != null &&
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager != null &&
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection != null)
            {
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.ClocksStatusRequestReceived -= onPlayerClocksReceived;
            }
        }

        protected override void modelChanged()
        {
            // A missing model or IsAIPlayer value counts as AI, so the clock is hidden.
            var aiPlayer = model?.GetAttribute(TCAttributes.IsAIPlayer).Value ?? true;
            var match = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
            // Kept for the expiry check: only the local player's own expired clock raises the
            // timeout prompt.
            localPlayerId = (long)match.GetLocalPlayerEntity().OwningPlayerID;
            if (!match.IsOnline || aiPlayer)
            {
                gameObject.SetActive(false);
                return;
            }

            playerId = (int)model.OwningPlayerID;
            var status = match.Match.AsmodeeMatch?.Report;
            // Players the match report lists as timed out get no clock; a missing report leaves it
            // shown.
            if (status?.TimedOutPlayers.Contains(playerId) == true)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }

            // The first request is sent only once match data is initialized; its response drives
            // every later refresh.
            if (match.MatchData.Initialized)
            {
                gameId = (long)match.GameID;

                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.SendGetClocksRequest(gameId);
            }
        }

        /// <summary>
        /// The gameId parameter shadows the field, and the zero-clock re-request below uses the
        /// event's value.
        /// </summary>
        private void onPlayerClocksReceived(com.daysofwonder.@async.ClocksStatusRequest request, long gameId)
        {
            if(model == null)
            {
                return;
            }

            // Entries for other players are ignored; ignoreTimer is still cleared after the loop
            // when none matches.
            foreach (var playerClock in request.Clock)
            {
                if (playerClock.PlayerId == playerId)
                {
                    var remainingClock = playerClock.Clock.Remaining;
                    // An unarmed zero on the first response is requested again once rather than
                    // treated as expiry.
                    if (remainingClock == 0 && !playerClock.Clock.Armed && ignoreTimer)
                    {
                        AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.SendGetClocksRequest(gameId);
                        ignoreTimer = false;
                        return;
                    }
                    else if (remainingClock == 0)
                    {
                        // Local expiry shows the timeout prompt and marks time up after it is
                        // confirmed; another player's expired clock is simply hidden.
                        if (playerId == localPlayerId)
                        {
                            var matchData = solnerex.core.Finder.FindOrThrow<IronBaseMatch>().MatchData;
                            CommandUtil.Execute(new ShowOkPrompt("Iron.playmat.match.timeout").Then(_ =>
                                 {
                                     matchData.SetTimeUp();
                                 }));
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                        return;
                    }

                    // A refresh is already scheduled, so none is added.
                    if (waitingForRefresh)
                    {
                        return;
                    }

                    var friendlyTime = iron.util.TimeUtil.MsToFriendlyTimeRemaining(remainingClock, daysThreshold, hoursThreshold);
                    // An empty formatted string keeps the previous text.
                    if (!string.IsNullOrEmpty(friendlyTime))
                    {
                        clock.text = friendlyTime;
                    }

                    // With both thresholds at 1: 2 d 5 h 30 min waits 5 h 30 min (19800 s) until
                    // the day count drops, 3 h 20 min waits 1200 s, and 45 min 10 s waits 10 s.
                    var span = TimeSpan.FromMilliseconds(remainingClock);

                    // prefer to wait to refresh until the next largest time unit is changed
                    if (span.Days >= daysThreshold)
                    {
                        var secondsUntilHoursChange = (float)TimeSpan.FromDays(span.TotalDays - span.Days).TotalSeconds;
                        CommandUtil.Execute(refreshClock(secondsUntilHoursChange));
                    }
                    else if (span.Hours >= hoursThreshold)
                    {
                        var secondsUntilMinutesChange = (float)TimeSpan.FromHours(span.TotalHours - span.Hours).TotalSeconds;
                        CommandUtil.Execute(refreshClock(secondsUntilMinutesChange));
                    }
                    else
                    {
                        var secondsUntilSecondsChange = (float)TimeSpan.FromMinutes(span.TotalMinutes - span.Minutes).TotalSeconds;
                        CommandUtil.Execute(refreshClock(secondsUntilSecondsChange));
                    }
                }
            }
            ignoreTimer = false;
        }


        /// <summary>
        /// Holds waitingForRefresh for the whole wait so overlapping responses add no second
        /// refresh, then requests again with the gameId field.
        /// </summary>
        private IEnumerator refreshClock(float waitTime)
        {
            waitingForRefresh = true;
            yield return new WaitForSeconds(waitTime);
            AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.SendGetClocksRequest(gameId);
            waitingForRefresh = false;
        }
    }
}
