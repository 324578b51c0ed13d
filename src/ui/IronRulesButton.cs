/*
 * Button that, when pressed with a true value, makes the swapper show this button's content page;
 * a false value does nothing.
 */
using UnityEngine;

namespace iron.ui
{
	public class IronRulesButton : MonoBehaviour
	{
        [SerializeField]
        ScrollRectContentSwapper contentSwapper;

        [SerializeField]
        ScrollRectContent content;

        public ScrollRectContent Content => content;

        public void Event_Press(bool value = true)
        {
            if (value) { contentSwapper.SwapContent(content); }
        }
	}
}
