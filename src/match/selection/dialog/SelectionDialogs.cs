/*
 * Chooses which dialog to show for each pending choice. A coroutine polls the SelectionProvider
 * every frame until the game is over. For each new node, a switch on the node's type and Kind
 * picks a dialog; the dialog gets the node and match data, and the power tracks renderer
 * collapses. The loop then waits until the provider's current choice is a different object, and
 * EndSelection hides the dialog and clears currentDialog.
 */
using Canis.extensions;
using solnerex.core;
using solnerex.core.match.selection;
using iron.match.renderers.tracks;
using iron.match.selection.nodes;
using System.Collections;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class SelectionDialogs : MonoBehaviour
    {
        private SelectionProvider selectionProvider;

        [SerializeField]
        private SelectionDialog assignOrdersDialog = null;
        [SerializeField]
        private SelectionDialog assignVassalOrdersDialog = null;
        [SerializeField]
        private SelectionDialog musterUnitsDialog = null;
        [SerializeField]
        private SelectionDialog bidOnTrackDialog = null;
        [SerializeField]
        private SelectionDialog adwdMelisandreCardChoiceDialog = null;
        [SerializeField]
        private SelectionDialog houseCardChoiceDialog = null;
        [SerializeField]
        private SelectionDialog westerosCardChoiceDialog = null;
        [SerializeField]
        private CustomChoiceDialog[] customChoiceDialogs = null;
        [SerializeField]
        private SelectionDialog customChoiceDialog = null;
        [SerializeField]
        private SelectionDialog wildlingBidDialog = null;
        [SerializeField]
        private SelectionDialog reorderTargetsDialog = null;
        [SerializeField]
        private SelectionDialog selectWinnerOrLoserDialog = null;
        [SerializeField]
        private SelectionDialog adwdAeronDamphairDialog = null;
        [SerializeField]
        private SelectionDialog affcObjectiveChoiceDialog = null;
        [SerializeField]
        private SelectionDialog qyburnDiscardChoiceDialog = null;

        /// <summary>
        /// This is null between choices, and the custom-choice case depends on that when it decides
        /// whether a predefined dialog matched.
        /// </summary>
        private SelectionDialog currentDialog = null;

        [System.Serializable]
        private struct CustomChoiceDialog
        {
            public string LocID;
            public SelectionDialog Dialog;

        }

        private void Start()
        {
            // This means we aren't instantiating the prefab with it's dependencies.
            // Hence, we need to grab them manually to make the prefab work.
            Finder.TryFind(out selectionProvider);

            if (selectionProvider != null)
            {
                StartCoroutine(selectionMonitor());
            }
        }

        private IEnumerator selectionMonitor()
        {
            IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
            IronMatchData matchData = match.MatchData;
            // Checked only between choices; once GameOver is set, the coroutine ends and stops
            // looking for new ones.
            while (!matchData.GameOver)
            {
                if (selectionProvider.CurrentChoice != null)
                {
                    ISelectionNode currentNode = selectionProvider.CurrentChoice;

                    // Cases are tested from the top, so the first match wins. A Kind of "Muster"
                    // reaches the musterUnits case before the general custom-choice case.
                    switch (currentNode)
                    {
                        //so many buttons, for card selection
                        case RevealEntityListTargetInformationNode node 
                            when node.Kind == "AssignOrders" || node.Kind == "RavenChoice":
                            currentDialog = assignOrdersDialog;
                            break;
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "VassalAssignOrders":
                            currentDialog = assignVassalOrdersDialog;
                            break;
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "WesterosCardAssignment":
                            currentDialog = westerosCardChoiceDialog;
                            break;
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "ADWDMelisandreChoice":
                            currentDialog = adwdMelisandreCardChoiceDialog;
                            break;
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "QyburnDiscardChoice":
                            currentDialog = qyburnDiscardChoiceDialog;
                            break;
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "AFFCInitialSelection" || node.Kind == "ChooseObjectiveToScore" ||
                                 node.Kind == "ShiftingAmbitions" || node.Kind == "NewInformation":
                            currentDialog = affcObjectiveChoiceDialog;
                            break;
                        // An empty or null Kind counts as a house card choice.
                        case RevealEntityListTargetInformationNode node
                            when node.Kind == "CombatCardAssignments" || node.Kind == "PatchfaceDiscard" || string.IsNullOrEmpty(node.Kind):
                            currentDialog = houseCardChoiceDialog;
                            break;

                        //muster
                        case CustomChoiceRequiredNode node
                            when node.Kind != null && node.Kind == "Muster":
                            currentDialog = musterUnitsDialog;
                            break;
                        // A dialog is chosen by matching the prompt's ID against the predefined
                        // list. A node with Kind "RavenChoiceTopBottom" matches no case, so no
                        // dialog is shown for it.
                        case CustomChoiceRequiredNode node
                            when node.Kind != "RavenChoiceTopBottom":
                            foreach (CustomChoiceDialog preDefiniedChoice in this.customChoiceDialogs)
                            {
                                if (preDefiniedChoice.LocID == node.Prompt.ID)
                                {
                                    this.currentDialog = preDefiniedChoice.Dialog;
                                    break;
                                }
                            }
                            if (currentDialog == null)
                            {
                                currentDialog = customChoiceDialog;
                            }
                            break;
                        case IntChoiceRequiredNode node
                            when node.Kind != null && node.Kind.Contains("BidOnTrack"):
                            currentDialog = node.Kind.Contains("BidOnTrackWildling") ? wildlingBidDialog : bidOnTrackDialog;
                            break;
                        case IntChoiceRequiredNode node
                            when node.Kind == "ADWD_AeronDamphairAbility":
                            currentDialog = adwdAeronDamphairDialog;
                            break;
                        case ReorderTargetsRequiredNode node
                            when node.Kind.StartsWith("TrackSelectionTieBreaker"):
                            currentDialog = reorderTargetsDialog;
                            break;
                        // Any other reorder node gets the winner-or-loser dialog.
                        case ReorderTargetsRequiredNode node:
                            currentDialog = selectWinnerOrLoserDialog;
                            break;
                    }

                    // When no case matched, no dialog is shown, but the loop still waits for the
                    // choice to change.
                    if (currentDialog != null)
                    {
                        currentDialog.SetSelection(currentNode, matchData);
                        Finder.FindOrThrow<PowerTracksRenderer>().Collapse();
                    }
                    // The comparison is by reference, so the wait ends as soon as the provider
                    // holds any other node or null.
                    while (selectionProvider.CurrentChoice == currentNode)
                    {
                        yield return null;
                    }
                    EndSelection();
                }
                else
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Each of these casts throws if the dialog assigned in the inspector has a different type.
        /// </summary>
        public HouseCardChoiceDialog GetHouseCardChoiceDialog()
        {
            return (HouseCardChoiceDialog)this.houseCardChoiceDialog;
        }

        public BidOnTrackDialog GetBidOnTrackDialog()
        {
            return (BidOnTrackDialog)this.bidOnTrackDialog;
        }

        public WildlingBidDialog GetWildlingBidDialog()
        {
            return (WildlingBidDialog)this.wildlingBidDialog;
        }

        public void EndSelection()
        {
            if (currentDialog != null)
            {
                currentDialog.EndSelection();
                currentDialog = null;
            }
        }
    }
}
