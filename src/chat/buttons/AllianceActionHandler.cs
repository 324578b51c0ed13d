using System.Collections;
using System.Collections.Generic;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using iron.match;
using iron.match.input;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static IronCanis.data.IronTypes;

namespace iron.chat.buttons
{
    /// <summary>
    /// Abstract class that handles logic for GameLog alliance actions
    /// </summary>
    /// <seealso cref="UnityEngine.MonoBehaviour" />
    /// <seealso cref="IPointerDownHandler" />
    public abstract class AllianceActionHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private static readonly int On = Animator.StringToHash("On");

        /// <summary>
        /// The time threshold below which is interpreted as a press and
        /// above which is interpreted as a press-hold-release.
        /// </summary>
        [SerializeField]
        private float clickTime = 0.35f;

        [SerializeField]
        private Toggle toggle;

        /// <summary>
        /// The alliance to request.
        /// </summary>
        [SerializeField]
        private AllianceMessenger.PactType pactType;

        /// <summary>
        /// The prompt's graphic.
        /// </summary>
        [SerializeField]
        private TMP_Text prompt;

        [SerializeField]
        private Animator promptAnimator;

        /// <summary>
        /// Flag indicating whether the process has been cancelled.
        /// </summary>
        protected bool canceled;

        /// <summary>
        /// Gets or sets the selected player id.
        /// </summary>
        /// <value>The player id.</value>
        protected AccountID playerId = AccountID.Empty;

        /// <summary>
        /// Gets or sets the selected region id.
        /// </summary>
        /// <value>The region id.</value>
        protected EntityID regionId = EntityID.Empty;


        /// <summary>
        /// Output parameter for if the click is intercepted when making a selection.
        /// </summary>
        private PlaymatPhysicsInput playmatPhysicsInput;


        /// <summary>
        /// Output parameter for the matched player HUD buttons that will be intercepted when making a selection.
        /// </summary>
        private List<ButtonClickInterceptor> buttonClickInterceptors;


        private PlaymatChatMenu playmatChatMenu;


        private float pointerDownTime;

        private bool pointerDown;
        
        private void Awake()
        {
            buttonClickInterceptors = new List<ButtonClickInterceptor>();
            playmatPhysicsInput = Finder.FindOrThrow<PlaymatPhysicsInput>();
            playmatChatMenu = Finder.FindOrThrow<PlaymatChatMenu>();
        }

        
        private void Update()
        {
            if (pointerDown)
            {
                pointerDownTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Listener for cancel events.
        /// </summary>
        public void Cancel()
        {
            canceled = true;
        }

        /// <summary>
        /// Invoked when the pointer is at initial pressure a UI element.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDown = true;
            // The hold timer is reset on each press and grows in Update only while the pointer
            // stays down.
            pointerDownTime = 0f;
        }

        /// <summary>
        /// Invoked when the pointer is removed to stop pressure on a UI element.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            pointerDown = false;
        }

        /// <summary>
        /// Starts or cancels waiting for a selection.
        /// </summary>
        /// <param name="value">if set to <c>true</c> starts interception of the current tap timer is less than <see cref="clickTime"/> or
        /// if the device supports touch input. Otherwise, cancels.</param>
        public void Event_WaitForSelection(bool value)
        {
            // On touch devices a long press does nothing at all, neither starting nor cancelling
            // the selection.
            if (Input.touchSupported && pointerDownTime > clickTime) return;

            if (value)
            {
                playmatChatMenu.ChangeFeed(PlaymatChatMenu.Feed.Alliance);
                // The selection starts one frame later, after the feed change, so the tap that
                // opened it is not taken as a selection.
                runDelayedSelection().AsCommand().Execute();
            }
            else
            {
                canceled = true;
            }
        }

        private IEnumerator runDelayedSelection()
        {
            yield return null;
            yield return runSelection();
        }

        /// <summary>
        /// Invokes the interception required to select the player and or region.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        private IEnumerator runSelection()
        {
            // Cancel is cleared before phases start, so a cancel from an earlier run does not end
            // this one.
            canceled = false;
            var phases = getRequestSelectionPhases();
            
            // Phases run in queue order; after a cancel each remaining phase still starts and
            // ends, but passes at once.
            while (!CollectionUtil.IsEmpty(phases))
            {
                RequestSelectionPhase currentPhase = phases.Dequeue();
                currentPhase.SelectionStarted();
                
                prompt.text = L.LT(currentPhase.PromptText);
                promptAnimator.SetBool(On, true);
                
                while (!currentPhase.IsSelectionComplete() && !canceled) yield return null;

                currentPhase.SelectionEnded();
                promptAnimator.SetBool(On, false);
            }

            if (!canceled)
            {
                // The message is sent only when every phase finished without a cancel; cleanup
                // runs either way.
                sendLogMessage();
            }
            
            cleanup();
        }


        protected abstract Queue<RequestSelectionPhase> getRequestSelectionPhases();


        private void cleanup()
        {
            regionId = EntityID.Empty;
            playerId = AccountID.Empty;
            
            // Turning the toggle off may call Event_WaitForSelection(false), which only sets the
            // cancel flag once the run is over.
            toggle.isOn = false;
            endPlaymatIntercept();
            endPlayerHUDIntercept();
        }


        protected abstract void sendLogMessage();

        protected AccountID getLocalPlayerId()
        {
            return Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity().OwningPlayerID;
        }


        /// <summary>
        /// Starts playmat intercept.
        /// </summary>
        protected void startPlaymatIntercept()
        {
            // Each run installs a new region interceptor and replaces any that was there.
            playmatPhysicsInput.InputInterceptor = new RegionSelectionInterceptor();
            playmatPhysicsInput.InputInterceptor.StartInterception();
        }

        /// <summary>
        /// Determines whether a player has been selected.
        /// </summary>
        protected bool hasSelectedPlayer()
        {
            return playerId != AccountID.Empty;
        }

        /// <summary>
        /// Determines whether a region has been selected.
        /// </summary>
        /// <returns><c>true</c> if selected entity id is not an empty player entity; otherwise, <c>false</c>.</returns>
        protected bool hasSelectedRegion()
        {
            var hasSelectedRegion = false;
            
            if (playmatPhysicsInput.InputInterceptor != null)
            {
                // Any selected entity ends the wait, but regionId is set only for a port, region
                // or capital, so other picks finish with an empty region.
                hasSelectedRegion = playmatPhysicsInput.InputInterceptor.SelectedEntityID != EntityID.Empty;

                var ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
                var entityID = playmatPhysicsInput.InputInterceptor.SelectedEntityID;
                
                if (hasSelectedRegion && isRegionType(ironEntities[entityID]))
                {
                    regionId = playmatPhysicsInput.InputInterceptor.SelectedEntityID;
                }
            }
            

            return hasSelectedRegion;
        }


        /// <summary>
        /// Ends playmat intercept.
        /// </summary>
        protected void endPlaymatIntercept()
        {
            if (playmatPhysicsInput.InputInterceptor != null)
            {
                playmatPhysicsInput.InputInterceptor.EndInterception();
                playmatPhysicsInput.InputInterceptor = null;
            }
        }
        
        
        /// <summary>
        /// Starts player HUD intercept.
        /// </summary>
        protected void startPlayerHUDIntercept()
        {
            var ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;


            // Cleared per run so endPlayerHUDIntercept detaches only the buttons hooked in this
            // run.
            buttonClickInterceptors.Clear(); //the container is used multiple times, but its contents should only be valid on a per play basis.
                
            foreach (EntityComponent player in ironEntities.AllPlayers())
            {
                // Vassals are skipped unless the subclass allows them.
                if (player.GetAttribute(IronAttributes.IsVassal).Value == true && !canSendToVassals) continue;
    
                var isInRequestedPact = pactType != AllianceMessenger.PactType.None &&
                                        AllianceMessenger.IsInPact(getLocalPlayerId(), player.OwningPlayerID, pactType);
                
                var hasPendingRequest = pactType != AllianceMessenger.PactType.None &&
                                        AllianceMessenger.HasPendingPactRequest(getLocalPlayerId(), player.OwningPlayerID, pactType);
                
                // The local player and anyone already in, or pending a request for, this pact type
                // cannot be picked; with PactType.None only the local player is excluded.
                if (player.OwningPlayerID == getLocalPlayerId() || isInRequestedPact || hasPendingRequest) continue;


                var button = ironEntities.GetEntityTransform(player.EntityID).GetComponent<ButtonClickInterceptor>();
                // Each lambda captures its own loop variable, so a click records the account of
                // the button's owner.
                button.Intercepted = () => playerId = player.OwningPlayerID;
                buttonClickInterceptors.Add(button);
            }
        }


        protected virtual bool canSendToVassals => false;

        /// <summary>
        /// Ends player HUD intercept.
        /// </summary>
        protected void endPlayerHUDIntercept()
        {
            foreach (ButtonClickInterceptor button in buttonClickInterceptors)
            {
                button.Intercepted = null;
            }
        }


        private bool isRegionType(EntityComponent entityComponent)
        {
            var type = entityComponent.GetAttribute(IronAttributes.IronType).Value ?? Empty;
            
            // Only these three types count as a region for regionId.
            return type == Port || type == Region || type == Capital;
        }

        
        protected class RequestSelectionPhase
        {
            public System.Action SelectionStarted;
            public string PromptText;
            public Predicate IsSelectionComplete;
            public System.Action SelectionEnded;
        }
    }
}
