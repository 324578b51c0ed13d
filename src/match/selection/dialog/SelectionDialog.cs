/*
 * Forms the base for choice dialogs. SetSelection stores the node and match data before onShow
 * activates the object, so an OnEnable in a subclass can already read them. EndSelection calls
 * onHide and clears both fields. It does nothing when no node is set, so calling it twice is
 * harmless. Collapse and Expand only toggle visibility and keep the current node.
 */
using Canis.extensions;
using Canis.utils.localization;
using solnerex.core.match.selection;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public abstract class SelectionDialog : MonoBehaviour
    {
        protected ISelectionNode selectionNode;
        protected IronMatchData matchData;

        public void SetSelection(ISelectionNode selectionNode, IronMatchData matchData)
        {
            this.selectionNode = selectionNode;
            this.matchData = matchData;

            this.onShow();
        }

        public void EndSelection()
        {
            if (selectionNode == null)
            {
                return;
            }

            this.onHide();

            this.selectionNode = null;
            this.matchData = null;
            
        }

        protected virtual void onShow()
        {
            this.gameObject.SetActive(true);
        }

        protected virtual void onHide()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Collapse()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Expand()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Tries the node's own prompt first, then the parent's prompt cast through
        /// LocalizableText, and returns an empty string if neither exists.
        /// </summary>
        protected string promptText()
        {
            string prompt = selectionNode.Prompt?.ToString();
            if (prompt == null)
            {
                LocalizableTextVariables parentPrompt = selectionNode.Parent?.Prompt;
                if (parentPrompt == null)
                {
                    return string.Empty;
                }
                prompt = (string)(LocalizableText)parentPrompt;
            }
            return prompt;
        }
    }
}
