/*
 * Shows one button per choice of a CustomChoiceRequiredNode and sends the clicked button's index
 * back to the node. Buttons are pooled: OnEnable grows the pool from the template as needed and
 * labels the first ones, OnDisable hides all of them, and Event_Click maps a button to its choice
 * by its position in the pool.
 */
using System.Collections.Generic;
using System.Linq;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using IronCanis.data.attributes;
using iron.match.input;
using iron.match.selection.nodes;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;

namespace iron.match.selection.dialog
{
    public class CustomChoiceDialog : SelectionDialog
    {
        [SerializeField]
        private Button buttonTemplate;
        [SerializeField]
        private Transform buttonParent;

        /// <summary>
        /// Only grows; while shown, button i stands for choice i.
        /// </summary>
        private readonly List<Button> buttons = new List<Button>();

        private void OnEnable()
        {
            populateDialog((CustomChoiceRequiredNode) selectionNode);
        }

        private void OnDisable()
        {
            foreach (Button button in buttons)
            {
                button.gameObject.SetActive(false);
            }
        }

        private void populateDialog(CustomChoiceRequiredNode customChoiceRequiredNode)
        {
            // Example: three choices with two pooled buttons creates one more. Buttons past the
            // choice count are left hidden, as OnDisable left them.
            while (buttons.Count < customChoiceRequiredNode.Choices.Count)
            {
                Button button = Instantiate(buttonTemplate, buttonParent, false);
                buttons.Add(button);
            }

            for (int i = 0; i < customChoiceRequiredNode.Choices.Count; i++)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].GetComponentInChildren<TMP_Text>().text = customChoiceRequiredNode.Choices[i].DisplayText;
            }
        }

        public void Event_Click(Button button)
        {
            CustomChoiceRequiredNode customChoiceRequiredNode = (CustomChoiceRequiredNode) selectionNode;
            // The index in the pool is the choice index.
            customChoiceRequiredNode.Select(buttons.IndexOf(button));
            // The selection is always recorded, but the root advances only when it allows it.
            if (customChoiceRequiredNode.Root.MayAdvance)
            { 
                customChoiceRequiredNode.Root.Advance();
            }
        }
    }
}
