/*
 * Offers a forfeit button for a game that is in progress and includes the local player. Pressing
 * it opens a yes/no dialog prompt. Choosing yes asks the server game workflow to forfeit the
 * model's game, and its callback refreshes the lobby game list.
 */
using AsmodeeNet.Foundation;
using com.daysofwonder.async;
using solnerex;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prompt.data;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyGameForfeitButton : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField]
        private GameObject forfeitButton = default;

        public void Event_Forfeit()
        {
            showConfirmationPrompt();
        }

        private void showConfirmationPrompt()
        {
            // The no button's action is empty, so choosing it forfeits nothing.
            PromptButton cancel = new PromptButton("generic.no", () => { });
            PromptButton confirm = new PromptButton("generic.yes", forfeit);
            GenericPromptData data = new GenericPromptData("prompts.match.confirmForfeit", cancel, confirm);
            GenericPrompt prompt = new GenericPrompt(new DataComposition(data), nameof(GenericPrompt));
            CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, prompt, null));
        }

        private void forfeit()
        {
            CoreApplication.Instance.ScalableServerManager.GameWorkflow.GameForfeit(delegate (ErrorCode? code, bool? b)
            {
                // The error code and flag are not read, so the list is refreshed whether or not
                // the forfeit succeeded.
                Finder.FindOrThrow<LobbyGameList>().Refresh();
            }, model.GameId);
        }

        protected override void dirtyUpdate()
        {
            GamePlayersComponent playerComponent = model.GetOne<GamePlayersComponent>();
            // The button is visible only while the game runs and the local player is one of its
            // players.
            forfeitButton.SetActive(model.InProgress && playerComponent.LocalPlayerInGame);
        }
    }
}
