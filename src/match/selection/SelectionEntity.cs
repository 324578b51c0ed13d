/*
 * Base class for map objects that react to the current selection choice through an animator:
 * hinted when selectable, selected when picked, highlighted under the pointer. update recomputes
 * hinting each frame from the SelectionProvider's current choice and reuses cached results while
 * the choice's Version is unchanged. Subclasses add rules through additionalChecks and
 * childHintingEnabled. Animator parameters are written only when a cached value changes.
 * Subclasses can redirect those writes to other parameters by overriding the three hash
 * properties.
 */
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection;
using iron.match.audio;
using iron.match.selection.hinting;
using Networking.selection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.selection
{
    public class SelectionEntity : Subscriber<EntityComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        protected readonly static int IsHintedHash = Animator.StringToHash("IsHinted");
        protected readonly static int SelectedHash = Animator.StringToHash("Selected");
        protected readonly static int HighlightedHash = Animator.StringToHash("Highlighted");
        protected readonly static int FocusHash = Animator.StringToHash("PulseRegion");

        [SerializeField]
        protected Animator hintAnimator;

        protected EntityComponent localPlayerEntity;
        protected SelectionProvider selectionProvider;
        protected ISelectionNode currentChoice;
        private bool cachedIsHinted;
        private ulong cachedVersion;
        private TargetStrength cachedTargetStrength;
        private bool cachedSelected;
        protected bool isHinted;
        protected bool isSelected;

        public ulong CachedVersion { get { return cachedVersion; } }

        protected virtual int highlightedHash { get { return HighlightedHash; } }
        protected virtual int hintedHash { get { return IsHintedHash; } }
        protected virtual int selectedHash { get { return SelectedHash; } }

        [SerializeField]
        private SelectableEntityPointerSounds pointerSounds;

        void Awake ()
        {
            // Pointer sounds start disabled; update enables them only while this entity is
            // selectable.
            if (pointerSounds) {
                pointerSounds.enabled = false;
            }
        }

        protected override void onEnable()
        {
            // TryFind leaves selectionProvider null when no provider exists, and modelChanged then
            // skips update.
            Finder.TryFind(out selectionProvider);

            var match = Finder.FindOrThrow<IronBaseMatch>();
            localPlayerEntity = match.GetLocalPlayerEntity();
        }

        protected override void onDisable()
        {
            // Clearing the cached choice and version on disable makes the next update recompute
            // from scratch.
            reset();
            selectionProvider = null;
        }

        protected override void modelChanged()
        {
            reset();
            if (selectionProvider != null)
            {
                update();
            }
        }

        protected virtual void reset ()
        {
            currentChoice = null;
            cachedVersion = 0;
        }

        protected override void update()
        {
            // A new choice object resets cachedVersion to 0 so the Version check below recomputes
            // hinting.
            if (currentChoice != selectionProvider.CurrentChoice)
            {
                currentChoice = selectionProvider.CurrentChoice;
                cachedVersion = 0;
            }
            isHinted = false;
            TargetStrength targetStrength = TargetStrength.MOVE;

            // Selected when either the parent of the current choice or the offer's current node
            // reports this entity as selected. Without a model, the result is false.
            isSelected = model != null && (((currentChoice?.Parent as ISelectEntities)?.IsSelected(model.EntityID) ?? false)
                || ((selectionProvider.CurrentOffer?.Current as ISelectEntities)?.IsSelected(model.EntityID) ?? false));

            if (currentChoice is ISelectEntities selectableEntities) {
                // Recomputes only when the choice's Version changed; otherwise it reuses the last
                // hinted state and strength. For example, with cached version 3 and the choice
                // still at 3, cachedIsHinted is reused.
                if (cachedVersion != selectableEntities.Version) {
                    cachedVersion = selectableEntities.Version;

                    bool isSelectable = selectableEntities.IsSelectable(model?.EntityID);

                    if (pointerSounds) {
                        pointerSounds.enabled = isSelectable;
                    }

                    // childHintingEnabled can hint an entity that is not itself selectable. An
                    // entity that is not hinted keeps the default MOVE strength.
                    if (((model != null) && isSelectable) || childHintingEnabled()) {
                        isHinted = true;
                        targetStrength = selectableEntities.GetTargetStrength(model.EntityID);
                    }
                } else {
                    isHinted = cachedIsHinted;
                    targetStrength = cachedTargetStrength;
                }
            }

            additionalChecks();

            if (cachedSelected != isSelected)
            {
                // On the frame the selection state changes, a newly selected entity is also marked
                // hinted.
                isHinted = isHinted || isSelected;
                cachedSelected = isSelected;
                hintAnimator.SetBool(selectedHash, cachedSelected);
            }

            if (isHinted != cachedIsHinted || targetStrength != cachedTargetStrength)
            {
                cachedIsHinted = isHinted;
                cachedTargetStrength = targetStrength;
                hintAnimator.SetBool(hintedHash, cachedIsHinted);
                // The gesture hint fires only on the frame the hinted state or strength changes
                // into ANOTHER_PLAYERS_STRENGTH, not every frame.
                if (cachedTargetStrength == TargetStrength.ANOTHER_PLAYERS_STRENGTH)
                {
                    DisplayGesture();
                }
            }
        }

        protected virtual void additionalChecks () {}

        protected virtual bool childHintingEnabled () { return false; }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer entry highlights the entity only when it is currently hinted.
            highlight(cachedIsHinted);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            highlight(false);
        }

        public virtual void highlight (bool on)
        {
            hintAnimator.SetBool(highlightedHash, on);
        }

        public virtual void OnFocus()
        {
            hintAnimator.SetTrigger(FocusHash);
        }

        public void DisplayGesture()
        {
            // Does nothing when there is no Gesturable component on this object.
            var gesturable = GetComponent<Gesturable>();
            if (gesturable != null)
            {
                GestureHintManager gestureHintManager = Finder.FindOrThrow<GestureHintManager>();
                gestureHintManager.ShowGesture(gesturable, true);
            }
        }
    }
}
