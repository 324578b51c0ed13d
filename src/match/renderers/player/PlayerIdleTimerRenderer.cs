/*
 * Shows an idle countdown on a player's panel during live online matches, driven by server
 * idle-progress messages. onEnable subscribes to five server and workflow events only when the
 * match is live, and onDisable removes them and stops any running countdown. An idle message at
 * progress 50 or 75 can start the runIdleTimerCountdown coroutine, and 75 also sets the ending
 * animation. At 100 the timer stops and, on the local player's panel, the player is either
 * forfeited with a prompt or the match is reloaded. Commit, game-state and user-data messages stop
 * the timer, and isTimerActive is the on/off flag shared by the handlers and the coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using com.daysofwonder.async;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using IronCanis.data.attributes;
using IronCanis.match;
using iron.match.online;
using iron.prompt.data;
using TMPro;
using UnityEngine;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;

namespace iron.match.renderers.player
{
    public class PlayerIdleTimerRenderer : VersionedSubscriber<EntityComponent>
    {
        /// <summary>
        /// Animator parameter hashes are computed once: On shows or hides the timer, and
        /// TimerEnding is set at progress 75.
        /// </summary>
        private static readonly int On = Animator.StringToHash("On");
        private static readonly int TimerEnding = Animator.StringToHash("TimerEnding");
        
        [SerializeField] private Animator animator;
        [SerializeField] private TMP_Text remainingTime;

        private IronOnlineMatch ironMatch;
        private AsmodeeMatch asmodeeMatch;
        private AccountID playerId;
        /// <summary>
        /// Numeric id of the live game; every handler ignores messages whose game id differs.
        /// </summary>
        private long gameId;
        /// <summary>
        /// Set when a countdown starts and cleared only by stopIdleTimer, so it stays true after a
        /// countdown reaches zero until a stop message arrives.
        /// </summary>
        private bool isTimerActive = false;
        
        protected override void onEnable()
        {
            base.onEnable();
            // Stays false when no online match is found or the game isn't live, so the component
            // ends up disabled with no handler attached.
            bool shouldBeEnabled = false;
            ironMatch = Finder.TryFind<IronOnlineMatch>();
            if (ironMatch != null)
            {
                shouldBeEnabled = ironMatch.Match.AsmodeeMatch.IsLiveGame;
            }

            if (shouldBeEnabled)
            {
                asmodeeMatch = ironMatch.Match.AsmodeeMatch;
                gameId = asmodeeMatch.GameID._ID;
                
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.PlayerIdleProgressRequestReceived += onIdleProgressUpdated;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.GameUserDataUpdatedRequestReceived += onGameUserDataRequestReceived;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.ActionCommitedRequestReceived += onActionCommitted;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.UserDataUpdatedRequestReceived += onUserDataUpdatedRequestReceived;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.GameWorkflow.gameStateUpdatedListener += onGameStateUpdated;
            }

            // Set after subscribing, so an unused renderer turns itself off at once.
            enabled = shouldBeEnabled;
        }

        protected override void onDisable()
        {
            base.onDisable();
            // The guard avoids a null reference when the server manager or connection is gone;
            // removing a delegate that was never added does nothing.
            if (AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager?.ServerConnection != null)
            {
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.PlayerIdleProgressRequestReceived -= onIdleProgressUpdated;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.GameUserDataUpdatedRequestReceived -= onGameUserDataRequestReceived;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.ActionCommitedRequestReceived -= onActionCommitted;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.ServerConnection.UserDataUpdatedRequestReceived -= onUserDataUpdatedRequestReceived;
                AsmodeeNet.Foundation.CoreApplication.Instance.ScalableServerManager.GameWorkflow.gameStateUpdatedListener -= onGameStateUpdated;
            }
            // Ends a running countdown so it can't keep writing to the text while the panel is
            // disabled.
            StopAllCoroutines();
        }

        protected override void dirtyUpdate()
        {
            // Cached so the server handlers, which run outside the model update, can compare
            // incoming player ids with this panel's owner.
            playerId = model.OwningPlayerID;
        }

        private void onIdleProgressUpdated(PlayerIdleProgressRequest playerIdleProgressRequest, long id)
        {
            if (playerIdleProgressRequest.GameId == gameId)
            {
                foreach (int player in playerIdleProgressRequest.PlayerIds)
                {
                    bool isPlayer = player == playerId._ID;
                    AccountID selectedVassal = this.model.GetAttribute<AccountID>(IronAttributes.SelectingForVassal).Value;
                    bool playerIsSelectingForSomeone = !(selectedVassal == null || selectedVassal == AccountID.Empty);
                    bool isVassal = this.model.GetAttribute(IronAttributes.IsVassal).Value == true;
                    EntityComponent matchedPlayer = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount(new AccountID(player));
                    // A message applies here when it names this panel's player and that player
                    // isn't choosing for a vassal, or when this panel is a vassal and the named
                    // player is choosing for it. So while a player picks for a vassal, the
                    // countdown shows on the vassal's panel instead.
                    if ((isPlayer && !playerIsSelectingForSomeone) ||
                        (isVassal && matchedPlayer.GetAttribute<AccountID>(IronAttributes.SelectingForVassal).Value == playerId))
                    {
                        int initial = playerIdleProgressRequest.Initial;
                        // With a 90-second initial timeout, the halfway message starts a countdown
                        // over 90 / 2 = 45 seconds; other timeouts wait for the 75% message.
                        if (playerIdleProgressRequest.Progress == 50 && Mathf.Approximately(initial, 90))
                        {
                            StartCoroutine(runIdleTimerCountdown(initial, 2));
                            return;
                        }

                        if (playerIdleProgressRequest.Progress == 75)
                        {
                            // A countdown already running from the 50% message keeps going.
                            // Otherwise a 60-second timeout starts one over 60 / 4 = 15 seconds.
                            // With a 90-second timeout and no running timer, only the animator
                            // changes.
                            if (!isTimerActive && initial != 90)
                            {
                                StartCoroutine(runIdleTimerCountdown(initial, 4));
                            }

                            animator.SetBool(TimerEnding, true);
                            return;
                        }

                        if (playerIdleProgressRequest.Progress == 100)
                        {
                            // Only the local player's panel ends selections; other panels just
                            // hide their timer.
                            stopIdleTimer(asmodeeMatch.IsLocalPlayer(playerId));
                            return;
                        }

                        // Any other case for a matching player, including 50% with a timeout other
                        // than 90, ends the scan without action.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Waits delay real seconds, so the game's time scale doesn't stretch it, then shows the
        /// timer and counts down. The flag check after the wait drops the countdown if a stop
        /// arrived in the meantime.
        /// </summary>
        private IEnumerator runIdleTimerCountdown(int timerDuration, float divisor, int delay = 4)
        {
            isTimerActive = true;
            yield return new WaitForSecondsRealtime(delay);
            if (!isTimerActive) yield break;
            
            animator.SetBool(On, true);

            // Example: initial 90 with divisor 2 gives 45; subtracting the delay of 4 and one
            // second of padding leaves 40 seconds shown.
            int currentIdleTime = Mathf.FloorToInt(timerDuration / divisor);
            currentIdleTime -= delay + 1 /*Padding to take the time to black out the screen into account*/;
            remainingTime.text = getFriendlyTime(currentIdleTime);
            
            // Each pass shows the value, waits one second, then either ends after 0 has been shown
            // or decrements. Clearing isTimerActive ends the loop at the next check.
            while (isTimerActive)
            {
                remainingTime.text = getFriendlyTime(currentIdleTime);
                yield return new WaitForSecondsRealtime(1);
                
                if (currentIdleTime == 0)
                {
                    yield break;
                }

                // Clamped so the display never goes below zero.
                currentIdleTime = Mathf.Max(currentIdleTime - 1, 0);
            }
        }

        /// <summary>
        /// Formats seconds as minutes:seconds with two-digit seconds, or as two-digit seconds alone
        /// under a minute: 75 gives "1:15", 40 gives "40", 5 gives "05".
        /// </summary>
        private String getFriendlyTime(int idleTime)
        {
            int seconds = idleTime % 60;
            string nSeconds = seconds < 10 ? $"0{seconds}" : $"{seconds}";
            if (idleTime >= 60)
            {
                int minutes = idleTime / 60;
                return $"{minutes}:{nSeconds}";
            }
            return $"{nSeconds}";
        }

        private void stopIdleTimer(bool endSelections = false)
        {
            // Does nothing when no countdown is running, so repeated stop messages are harmless
            // and a kick or reload happens only while a countdown is live.
            if (isTimerActive)
            {
                animator.SetBool(On, false);
                isTimerActive = false;
                if (endSelections)
                {
                    // The flag is cleared by onActionCommitted and by the local player's
                    // onUserDataUpdatedRequestReceived, so it is still set only if neither arrived
                    // after it was set.
                    if (asmodeeMatch.TimedOutPrevSelection)
                    {
                        showKickedPrompt();
                    }
                    else
                    {
                        Debug.Log("Executing a ReloadOnlineMatchCommand due to an ended turn timer");
                        CommandUtil.Execute(new ReloadOnlineMatchCommand(gameId, null));
                    }
                }
            }
        }

        /// <summary>
        /// Forfeits the match first, then shows a dialog whose OK button leaves the game.
        /// </summary>
        private void showKickedPrompt()
        {
            ironMatch.Forfeit();
            var button = new PromptButton("generic.ok", () => { CommandUtil.Execute(new LeaveGameCommand(true, true)); });
            var dataComponent =
                new GenericPromptData("match.idle.timeout", button); 
            var prompt = new GenericPrompt(new DataComposition(dataComponent), "GenericPrompt");
            
            CommandUtil.Execute(new DisplayIronPrompt(
                IronModalScope.Dialog,
                prompt)
            );
        }

        private void onGameUserDataRequestReceived(GameUserDataUpdatedRequest gameUserDataUpdatedRequest, long id)
        {
            // playerId is null-conditional here: before dirtyUpdate has run, the id compares
            // against null and the message is ignored.
            if (gameUserDataUpdatedRequest.GameId == gameId && gameUserDataUpdatedRequest.PlayerId == playerId?._ID)
            {
                stopIdleTimer();
            }
        }

        private void onGameStateUpdated(long gameId, int playerId, int turnIndex, byte[] state,
            System.Collections.Generic.List<StatusReport.Types.PlayerClock> clock)
        {
            if (this.gameId == gameId && this.playerId?._ID == playerId)
            {
                stopIdleTimer();
            }
        }

        /// <summary>
        /// Any committed action in this game stops the timer, whichever player made it, and clears
        /// the timed-out flag.
        /// </summary>
        private void onActionCommitted(ActionCommitedRequest actionCommitedRequest, long id)
        {
            if (actionCommitedRequest.GameId == gameId)
            {
                stopIdleTimer();
                asmodeeMatch.TimedOutPrevSelection = false;
            }
        }

        private void onUserDataUpdatedRequestReceived(UserDataUpdatedRequest userDataUpdatedRequest, long id)
        {
            if (userDataUpdatedRequest.GameId == gameId && userDataUpdatedRequest.PlayerId == playerId?._ID)
            {
                stopIdleTimer();
                // Only the local player's own update clears the timed-out flag; updates for other
                // panels just stop their timer.
                if (asmodeeMatch.IsLocalPlayer(playerId))
                {
                    asmodeeMatch.TimedOutPrevSelection = false;
                }
            }
        }
    }
}
