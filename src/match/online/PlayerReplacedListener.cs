/*
 * Shows a dialog when the server reports that another player in the current game has forfeited or
 * been replaced by AI. It subscribes to the server connection's replacement event while enabled
 * and unsubscribes on disable. A request is ignored unless a match with an Asmodee match exists,
 * the request turns a player into a robot in this game, and that player is not the local one.
 */
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.client.prompt.commands;
using iron.prompt.data;
using UnityEngine;

namespace iron.match.online {

    /// <summary>
    /// Listens for player replacement requests and displays a generic prompt
    /// </summary>
    public sealed class PlayerReplacedListener : MonoBehaviour {
        private void OnEnable() {
            CoreApplication.Instance.ScalableServerManager.ServerConnection.PlayerReplacedRequestReceived += onPlayerReplaced;
        }

        /// <summary>
        /// Unsubscribes only while the whole chain down to ServerConnection is non-null, so
        /// disabling during teardown does not throw.
        /// </summary>
        private void OnDisable() {
            if (CoreApplication.Instance != null &&
                CoreApplication.Instance.ScalableServerManager != null &&
                CoreApplication.Instance.ScalableServerManager.ServerConnection != null) {
                CoreApplication.Instance.ScalableServerManager.ServerConnection.PlayerReplacedRequestReceived -= onPlayerReplaced;
            }
        }

        private void onPlayerReplaced(com.daysofwonder.@async.PlayerReplacedRequest playerReplacedRequest, long id) {
            var match = Finder.TryFind<IronBaseMatch>();
            if (match == null || match.Match.AsmodeeMatch == null) {
                return;
            }

            if (playerReplacedRequest.BecomeRobot && playerReplacedRequest.GameId == match.Match.GameID._ID) {
                // The OK button's callback does nothing.
                var okButton = new PromptButton("generic.ok", () => { /* Do Nothing */ });

                // The player is found by owning player ID and can be null, in which case
                // playerName is null as well.
                var player = match.MatchData.AnimationEntities.AllPlayers().FirstOrDefault(p => p.OwningPlayerID._ID == playerReplacedRequest.PlayerId);
                if (player == match.GetLocalPlayerEntity()) {
                    return;
                }

                string playerName = player?.GetAttribute(TCAttributes.Name).Value;
                string message = null;

                // Only the forfeit and AI-replacement statuses give a message key. Any other
                // status shows no prompt.
                if (playerReplacedRequest.Status == com.daysofwonder.@async.PlayerTimeoutRequest.Types.PlayerStatus.TerminatedBySimpleForfeit) {
                    message = "match.prompt.playerForfeited";
                } else if (playerReplacedRequest.Status == com.daysofwonder.@async.PlayerTimeoutRequest.Types.PlayerStatus.ByAI) {
                    message = "match.prompt.playerReplaced";
                }

                if (message != null) {
                    // The player's name fills the [player] variable of the localized text.
                    var promptData = new GenericPromptData(new LocalizableTextVariables(message, new TextVariables().WithObject("[player]", playerName)) ,new []{ okButton});
                    var playerReplacedPrompt = new iron.client.prompt.prompts.GenericPrompt(new DataComposition(promptData), new []{"GenericPrompt"});
                    CommandUtil.Execute(new DisplayIronPrompt(iron.client.prompt.IronModalScope.Dialog, playerReplacedPrompt));
                }
            }
        }
    }
}
