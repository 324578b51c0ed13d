/*
 * On each dirty update, sets the target TMP_Text to the model's text for the inspector-configured
 * key.
 */
using iron.match.components;
using TMPro;
using UnityEngine;

namespace iron.match.renderers
{
    /// <summary>
    /// Renders LocalizableTextDataComponents
    /// </summary>
    public class LocalizableTextRenderer : VersionedSubscriber<LocalizableTextDataComponent>
    {
        [SerializeField]
        string key;
        [SerializeField]
        TMP_Text text;
        override protected void dirtyUpdate()
        {
            text.text = model.GetText(key);
        }

    }
}
