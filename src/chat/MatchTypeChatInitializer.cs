/*
 * On start, configures the chat panel by match type. Online matches turn on the chat toggle and
 * show chat and its input, while other matches hide chat entirely and select history instead.
 * Without an IronBaseMatch nothing is changed.
 */
using solnerex.core;
using iron.match;
using UnityEngine;
using UnityEngine.UI;

namespace iron.chat
{
    public class MatchTypeChatInitializer : MonoBehaviour
    {
        [SerializeField]
        private Toggle chatButtonToggle;
        [SerializeField]
        private Toggle historyButtonToggle;
        
        [SerializeField]
        private GameObject chatScrollRect;
        [SerializeField]
        private GameObject historyScrollRect;
        [SerializeField]
        private GameObject chatInput;
        
        private void Start()
        {
            if (!Finder.TryFind<IronBaseMatch>(out var ironMatch)) return;
            if (ironMatch.IsOnline)
            {
                chatButtonToggle.isOn = true;

                chatScrollRect.SetActive(true);
                chatInput.SetActive(true);
                
                return;
            }

            // Hide chat UI if not online match
            chatScrollRect.SetActive(false);
            chatInput.SetActive(false);
            chatButtonToggle.gameObject.SetActive(false);

            // With the chat toggle hidden, history becomes the visible feed.
            historyButtonToggle.isOn = true;
            historyScrollRect.SetActive(true);
        }
    }
}
