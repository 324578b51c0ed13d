using Canis.utils.localization;
using iron.chat.components;
using TMPro;
using UnityEngine;

namespace iron.chat.renderers
{
    /// <summary>
    /// Shows the localized text of a game log message.
    /// </summary>
    /// <seealso cref="Subscriber{LogMessageDataComponent}" />
    public class GameLogRenderer : Subscriber<LogMessageDataComponent>
    {
        [SerializeField]
        private TMP_Text logText;

        protected override void modelChanged()
        {
            base.modelChanged();
            // LogText is treated as a localization key, not as display text.
            logText.text = L.LT(model.LogText);
        }
    }
}
