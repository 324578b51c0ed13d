/*
 * Drives an order token shown in a dialog: whether it can be clicked, its Locked animator state,
 * and a gesture hint when the selection filter accepts it. Awake caches the Selectable and
 * Animator on the same GameObject and the hint manager, all of which dirtyUpdate and
 * DisplayGesture use.
 */
using Canis;
using iron.match.selection;
using iron.match.selection.hinting;
using UnityEngine;

namespace iron.match.renderers.token
{
    public class DialogOrderTokenRenderer : VersionedSubscriber<solnerex.core.match.EntityComponent>
    {
        private static readonly int LockedHash = Animator.StringToHash("Locked");
        private UnityEngine.UI.Selectable selectable;
        private Animator animator;

        [SerializeField]
        private Gesturable gesturable;

        private GestureHintManager hintManager;

        private void Awake()
        {
            selectable = GetComponent<UnityEngine.UI.Selectable>();
            animator = GetComponent<Animator>();
            hintManager = solnerex.core.Finder.FindOrThrow<GestureHintManager>();
        }

        protected override void dirtyUpdate()
        {
            // A token is a first selection when its parent has no IronType value.
            var firstSelection = !model.Parent.GetAttribute(IronCanis.data.attributes.IronAttributes.IronType).Value.HasValue;
            // Because of &&, the cast to ISelectEntities runs only for first selections; locked
            // means the current choice rejects this entity.
            var locked = firstSelection && !((ISelectEntities)solnerex.core.Finder.FindOrThrow<SelectionProvider>().CurrentChoice).IsSelectable(model.EntityID, false, false);

            selectable.interactable = firstSelection && !locked;

            animator.SetBool(LockedHash, locked);
            if (solnerex.core.Finder.FindOrThrow<solnerex.core.match.selection.filtering.IronSelectionFilter>()
                .CheckValid(model.EntityID, true))
            {
                DisplayGesture();
            }
        }

        public void DisplayGesture()
        {
            if (gesturable != null)
            {
                // Shown with a zero offset; with no gesturable assigned nothing is displayed.
                hintManager.ShowGesture(gesturable, true, new Vector2());
            }
        }
    }
}
