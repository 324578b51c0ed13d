/*
 * Renders one button of a generic prompt on each dirty update, chosen by its serialized index. An
 * index past the end of the list hides the root, so index 2 with two buttons stays hidden.
 */
using iron.prompt.data;
using UnityEngine;
using TMPro;
using Canis.utils.localization;

namespace iron.prompt.renderers
{
    public class PromptButtonRenderer : VersionedSubscriber<GenericPromptData>
    {
	    [SerializeField] private GameObject root;
	    [SerializeField] private TMP_Text buttonText;
	    [SerializeField] private int buttonIndex;
        
	    protected override void dirtyUpdate()
	    {
		    bool isDisplaying = buttonIndex < model.PromptButtons.Count;
		    root.SetActive(isDisplaying);
		    if (isDisplaying)
		    {
			    PromptButton button = model.PromptButtons[buttonIndex];
			    buttonText.text = L.LT(button.ButtonText);		    
		    }
	    }
    }
}
