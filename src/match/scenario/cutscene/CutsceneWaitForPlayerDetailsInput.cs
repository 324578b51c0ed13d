/*
 * Cutscene action that waits until the player taps the active player-details gesture and then
 * fires onInputSignal. While it waits, the house card choice dialog's cards are made unselectable
 * so they cannot be picked. Afterwards the cards are made selectable again and the click listener
 * is removed.
 */
using System.Collections;
using System.Collections.Generic;
using iron.match.selection.hinting;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using UnityEngine;
using match.scenario;
using UnityEngine.UI;
using UnityEngine.Events;
using iron.match.selection.dialog;

namespace iron.match.scenario.cutscene {
    public class CutsceneWaitForPlayerDetailsInput : cutscenes.CutSceneAction {

        [SerializeField]
        private string onInputSignal;

        public override iron.match.commands.IronMatchCommand Play() {
            return new IronExecuteEnumerator(play());
        }

        private IEnumerator play() {
            var playerDetailsGesture = Finder.FindOrThrow<GestureHintManager>().GetActiveGestureForKey(GestureKey.PlayerDetails);

            // With no active gesture there is nothing to wait for, and the signal fires at once.
            if (playerDetailsGesture != null) {
                var clicked = false;
                // The gesture object needs a Button. The flag its click sets is checked once per
                // frame.
                Button button = playerDetailsGesture.GetComponent<Button>();
                UnityAction onClicked = () => { clicked = true; };
                button.onClick.AddListener(onClicked);

                // The dialog is reached through a GameObject tagged SelectionDialogs, which has to
                // exist in the scene.
                var dialogs = GameObject.FindGameObjectWithTag("SelectionDialogs").GetComponent<SelectionDialogs>();
                HouseCardChoiceDialog houseCardDialog = dialogs.GetHouseCardChoiceDialog();
                houseCardDialog.SetCardsSelectable(false);

                while (!clicked) {
                    yield return null;
                }

                // Cards are set selectable again whatever their state was before the wait.
                houseCardDialog.SetCardsSelectable(true);

                button.onClick.RemoveListener(onClicked);
            }

            var scenarioManager = Finder.FindOrThrow<cutscenes.CutSceneManager>();
            scenarioManager.FireSignal(onInputSignal);
            yield break;
        }

    }

}
