// Stand-in for TextMesh Pro (TMPro): TMP_InputField, an editable text that raises onValueChanged.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// ActivateInputField focuses at once here, whereas TextMesh Pro focuses on its next update.
    /// </summary>
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string textField = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public bool isFocused { get; private set; }

        public string text
        {
            get => textField;
            set
            {
                value ??= "";
                if (textField != value)
                {
                    textField = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
