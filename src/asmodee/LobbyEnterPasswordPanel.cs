/*
 * Runs the password panel used to join a lobby game. Show opens it and focuses the input,
 * Event_Hide closes it, and Event_ConfirmPassword joins the model's game through the lobby game
 * list with the typed password.
 */
using solnerex;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.create;
using iron.prompt.data;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyEnterPasswordPanel : Subscriber<GameDetailsComponent>
    {
        [SerializeField]
        private TMP_InputField passwordInput = default;

        public void Show()
        {
            gameObject.SetActive(true);
            passwordInput.ActivateInputField();
        }

        public void Event_Hide()
        {
            gameObject.SetActive(false);
        }

        public void Event_ConfirmPassword()
        {
            byte[] extendedUserData = null;
            // The selected house goes along as user data only when the game offers house selection
            // and has not started. Otherwise null is passed.
            if (model.IsHouseSelectionEnabled && !model.InProgress)
            {
                extendedUserData = Finder.FindOrThrow<OnlineHouseSelection>().SelectedHouse.AsUserData();
            }
            Finder.FindOrThrow<LobbyGameList>().JoinGame(model.GameId, passwordInput.text, extendedUserData);
        }
    }
}
