/*
 * Places a context menu beside a chat log entry and turns the player's choice into an alliance or
 * support response sent through AllianceMessenger. Event_SetContextData must come before
 * Event_SetChoice, because the choice reads the data of the provider it stores.
 */
using solnerex.core;
using solnerex.core.data.composition;
using iron.chat.components;
using iron.match;
using IronCanis.match;
using UnityEngine;
using UnityEngine.UI;

namespace iron.chat {
    public class AllianceContextMenu : MonoBehaviour {
        private SubscriptionProvider currentProvider;


        [SerializeField]
        private float xOffset = 0.12f;
        [SerializeField]
        private float yOffset = 0.12f;
        [SerializeField]
        private float yPadding = 20f;

        private CanvasScaler canvasScaler;

        private RectTransform rectTransform;

        private void Awake() {
            rectTransform = (RectTransform)transform;
            canvasScaler = GetComponentInParent<CanvasScaler>();
        }

        public void Event_SetContextData(SubscriptionProvider provider) {
            updateMenuPosition((RectTransform)provider.gameObject.transform);
            currentProvider = provider;
        }

        public void Event_SetChoice(int choice) {
            var logMessageButton = currentProvider.Data.GetOne<LogMessageDataComponent>();
            var flavor = logMessageButton.Flavor;
            // Choice 0 means accept, and any other index is a rejection.
            var response = choice == 0;
            var pactType = AllianceMessenger.PactType.None;

            switch(flavor) {
                case "RequestAlliance":
                    AllianceMessenger.SendAllianceResponse(logMessageButton.Message, response);
                    pactType = AllianceMessenger.PactType.Alliance;
                    break;
                case "RequestSupport":
                    AllianceMessenger.SendSupportResponse(logMessageButton.Message, response);
                    pactType = AllianceMessenger.PactType.Support;
                    break;
            }

            // A pact-formed notice is sent only on acceptance. For a flavor matching neither case,
            // the pact type stays None.
            if(response) {
                AllianceMessenger.SendPactFormed(logMessageButton.Requester, logMessageButton.Receiver, pactType);
            }
        }

        private void updateMenuPosition(RectTransform refTransform) {
            // The lowest allowed y keeps the whole scaled menu plus padding above the bottom of
            // the reference canvas, with y running downward from 0.
            var maxY = (-canvasScaler.referenceResolution.y) + ((rectTransform.rect.height * rectTransform.localScale.y) + yPadding);
            // With a reference height of 1080, a menu 300 high at scale 1 and padding 20, maxY is
            // -760. An entry at -900 puts the menu at -760, and an entry at 10 puts it at 0.
            var posY = Mathf.Clamp(refTransform.anchoredPosition.y + yOffset, maxY, 0);

            rectTransform.anchoredPosition = new Vector2(refTransform.anchoredPosition.x + xOffset, posY);
        }
    }
}
