/*
 * Binds one vassal house choice to a button. When the model changes, the label shows the choice's
 * display text and the button is rebound to submit the choice's ID.
 */
using Canis.extensions;
using Canis.utils.assets;
using iron.match.components;
using IronCanis.data.attributes;
using IronCanis.util;
using iron.match.ui;

using Logging;
using log4net;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using iron.match.renderers;
using Canis.utils.ids;
using IronCanis.data;

namespace iron.match.selection.dialog
{
    public class VassalSelectionChoiceRenderer : Subscriber<VassalSelectDataComponent>
    {
        [SerializeField]
        private Button choiceButton;
        [SerializeField]
        private TMP_Text labelText;
        [SerializeField]
        private SelectCustomChoiceBehaviour customChoiceBehaviour = null;

        protected override void modelChanged()
        {
            base.modelChanged();
            labelText.text = model.HouseChoice.DisplayText;
            // Removing old listeners first means that repeated model changes leave a single
            // handler on the button.
            choiceButton.onClick.RemoveAllListeners();
            choiceButton.onClick.AddListener(() =>
            {
                // The model is read when the button is clicked, so the click uses the latest
                // model.
                customChoiceBehaviour.SelectCustomChoice(model.HouseChoice.ID);
            });
        }
    }
}
