/*
 * Validates a proposed move selection on the client. When the node carries an invalid-reason text,
 * it shows a failure prompt built from that text and reports the selection as invalid. A single
 * static prompt reference is shared by every validator, so a later valid selection resolves and
 * clears any prompt still open. Some reasons map to a follow-up action that runs when the prompt
 * resolves, such as cancelling the move.
 */
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.archetypes;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.selection;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.selection.nodes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.selection
{
    public class ClientSelectionValidator : MonoBehaviour
    {
        private static FailFeedbackPrompt currentPrompt;

        public bool ValidateSelection(ISelectionNode selectionNode)
        {
            // Nodes other than MoveSelectionRequiredNode always pass here.
            var isValid = true;

            if (selectionNode is MoveSelectionRequiredNode moveSelectionNode)
            {
                // Valid when InvalidLoc is null or empty text; any other text is the reason shown
                // to the player.
                isValid = moveSelectionNode.InvalidLoc == null || moveSelectionNode.InvalidLoc == LocalizableText.Empty;
                if (!isValid)
                {
                    // The prompt's data is one archetype with an empty ID: Description holds a
                    // fixed title key, and Description2 holds the invalid reason.
                    var dataComposition = new DataComposition();
                    var failureAttributes = new Canis.attributes.MutableAttributes();
                    var archetype = new ArchetypeComponent(Canis.utils.ids.ArchetypeID.Empty, failureAttributes);

                    failureAttributes.GetAttribute(IronCanis.data.attributes.IronAttributes.Description).Set(IronCanis.data.attributes.IronAttributes.Description.Factory(new LocalizableText("failfeedback.error.title")));
                    failureAttributes.GetAttribute(IronCanis.data.attributes.IronAttributes.Description2).Set(IronCanis.data.attributes.IronAttributes.Description2.Factory(moveSelectionNode.InvalidLoc));

                    dataComposition.Add(archetype);

                    Action onResolved = onFeedbackResolvedMap.ContainsKey(moveSelectionNode.InvalidLoc.ID) ? onFeedbackResolvedMap[moveSelectionNode.InvalidLoc.ID] : null;    // Action for each failure feedback that requires that action to be done
                    showFailFeedback(dataComposition, onResolved);
                }
            }

            // A valid selection dismisses a feedback prompt left open by an earlier failed
            // attempt.
            if (isValid && currentPrompt != null && !currentPrompt.Resolved)
            {
                currentPrompt.Resolve();
                currentPrompt = null;
            }

            return isValid;
        }

        private static void showFailFeedback(DataComposition dataComposition, Action onResolved = null)
        {
            // Stored in the static field so ValidateSelection can resolve it later, then shown as
            // a dialog-scoped prompt through a command.
            currentPrompt = new FailFeedbackPrompt(dataComposition, onResolved);
            CommandUtil.Execute(
                new DisplayIronPrompt(
                    IronModalScope.Dialog,
                    currentPrompt
                )
            );
        }

        private static void cancelMoveSelection()
        {
            // Acts only if a move selection is still the current choice. It selects the cancel
            // entity, then advances the root when the node allows it.
            if (solnerex.core.Finder.FindOrThrow<SelectionProvider>().CurrentChoice is MoveSelectionRequiredNode moveSelectionNode)
            {
                moveSelectionNode.SelectCancelEntity();
                if (moveSelectionNode.MayAdvance)
                {
                    moveSelectionNode.Root.Advance();
                    moveSelectionNode.Root.Advance();           // advance twice because an extra choice node exists at the beggining of the node
                }
            }
        }

        /// <summary>
        /// Keys are the ID of the failure text. Only the invalid-supply reason has an action, which
        /// cancels the move once the prompt resolves.
        /// </summary>
        private static Dictionary<string, Action> onFeedbackResolvedMap = new Dictionary<string, Action>
        {
            { "IronCanis.match.actions.MarchResolution.InvalidSupplyAt", cancelMoveSelection },
        };
    }
}
