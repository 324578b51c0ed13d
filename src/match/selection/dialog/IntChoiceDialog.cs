/*
 * Lets the player pick an integer between the node's MinAmount and MaxAmount with increment and
 * decrement buttons. Each change is pushed to the node with Select and written to the text. The
 * buttons go non-interactable at the ends of the range. The dialog fills itself from selectionNode
 * when enabled and resets its state when disabled.
 */
using solnerex.core.match.selection;
using iron.match.selection.nodes;
using iron.match.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class IntChoiceDialog : SelectionDialog
    {
        [SerializeField] TMP_Text tmpTxt;
        [SerializeField] Button incrementButton;
        [SerializeField] Button decrementButton;

        IntChoiceRequiredNode intChoiceRequired;
        int current;

        void OnEnable()
        {
            // The cast throws unless selectionNode is an IntChoiceRequiredNode, so the node must
            // be set before the object is enabled.
            populateDialog((IntChoiceRequiredNode)selectionNode);
        }

        void OnDisable()
        {
            intChoiceRequired = null;
            current = 0;
        }

        void populateDialog(IntChoiceRequiredNode intChoiceRequired)
        {
            this.intChoiceRequired = intChoiceRequired;
            // The start value is 0, held within MinAmount and MaxAmount.
            current = Mathf.Clamp(0, intChoiceRequired.MinAmount, intChoiceRequired.MaxAmount);
            updateButtons();
            tmpTxt.text = current.ToString();
            // Sent at once so the node holds a value even if the player never presses a button.
            intChoiceRequired.Select(current);
        }

        public void Event_Increment()
        {
            // Uses the same bound as updateButtons, so a click at MaxAmount changes nothing.
            if (current < intChoiceRequired.MaxAmount)
            {
                current++;
                intChoiceRequired.Select(current);
                tmpTxt.text = current.ToString();
                updateButtons();
            }
        }
        
        public void Event_Decrement()
        {
            // Mirrors Event_Increment and stops at MinAmount.
            if (current > intChoiceRequired.MinAmount)
            {
                current--;
                intChoiceRequired.Select(current);
                tmpTxt.text = current.ToString();
                updateButtons();
            }
        }

        void updateButtons()
        {
            incrementButton.interactable = current < intChoiceRequired.MaxAmount;
            decrementButton.interactable = current > intChoiceRequired.MinAmount;
        }
    }
}
