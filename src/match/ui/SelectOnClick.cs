/*
 * Handles clicks on an entity view and passes the entity to the current entity-selection node. On
 * touch devices, a press held longer than clickTime is ignored. For a fortification entity under
 * an Impersonate or SowDoubt order, a yes/no warning prompt comes first when two things are true:
 * the entity selected in the parent targets node has a particular type, and this entity is
 * selectable. In that case only "yes" selects. After selecting, the root is advanced when allowed,
 * and the selection repeats when the next node has the kind "RavenChoice".
 */
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.selection;
using iron.match.selection.nodes;
using iron.prompt.data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace iron.match.ui {
    public class SelectOnClick : Subscriber<EntityComponent>, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler {
        [SerializeField] private bool advanceSelectionIfAble = true;
        [SerializeField] private float clickTime = 0.35f;
        /// <summary>
        /// Seconds the pointer has been held. Update adds to it while pointerDown is set, and each
        /// press resets it to zero.
        /// </summary>
        private float pointerDownTime;

        private bool pointerDown;

        private void Update() {
            if (pointerDown) {
                pointerDownTime += Time.deltaTime;
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            pointerDown = true;
            pointerDownTime = 0;
        }

        public void OnPointerUp(PointerEventData eventData) {
            pointerDown = false;
        }

        public void OnPointerClick(PointerEventData eventData) {
            // The hold-time check applies only when Input.touchSupported is true. Example: with
            // clickTime 0.35, a touch held for 0.5 s is ignored, while a touch held for 0.2 s
            // selects.
            if (Input.touchSupported && pointerDownTime > clickTime) {
                return;
            }

            var doSelect = true;
            if (model.GetAttribute(IronAttributes.IronType).Value.Value == IronTypes.Fortification) {
                if (model.GetAttribute(IronAttributes.OrderType).Value.Contains(OrderTypes.Impersonate)) {
                    // The parent of the current choice is cast to
                    // SelectionWithTargetsRequiredNode. Its Selection is used as a key into
                    // AnimationEntities to get the entity selected in that parent node.
                    var n = Finder.FindOrThrow<SelectionProvider>().CurrentChoice.Parent as SelectionWithTargetsRequiredNode;
                    var animationModel = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[n.Selection];
                    if (animationModel.GetAttribute(IronAttributes.IronType).Value.Value == IronTypes.ImpersonateInPower && isSelectable()) {
                        doSelect = false;
                        // Setting doSelect to false stops the immediate selection. The prompt's
                        // yes button calls selectEntity later, and its no button does nothing.
                        showWarningPrompt("match.orders.consolidatepower.warning");
                    }
                }else if(model.GetAttribute(IronAttributes.OrderType).Value.Contains(OrderTypes.SowDoubt)) {
                    var n = Finder.FindOrThrow<SelectionProvider>().CurrentChoice.Parent as SelectionWithTargetsRequiredNode;
                    var animationModel = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[n.Selection];
                    if (animationModel.GetAttribute(IronAttributes.IronType).Value.Value == IronTypes.DefensePort && isSelectable()) {
                        doSelect = false;
                        showWarningPrompt("match.orders.defenseport.warning");
                    }
                }
            }

            if (doSelect) {
                selectEntity();
            }
        }

        /// <summary>
        /// Builds a two-button GenericPrompt whose body is the given localization key. It is shown
        /// in the Dialog modal scope by executing a DisplayIronPrompt command.
        /// </summary>
        private void showWarningPrompt(string body) {
            var no = new PromptButton("generic.no", () => { });
            var yes = new PromptButton("generic.yes", selectEntity);

            var promptData = new GenericPromptData(body, no, yes);

            var prompt = new GenericPrompt(new DataComposition(promptData), "GenericPrompt");

            var command = new DisplayIronPrompt(IronModalScope.Dialog, prompt);

            CommandUtil.Execute(command);
        }

        /// <summary>
        /// True only when two things hold: the current choice accepts this entity id with both
        /// flags false, and the model's parent attribute component has no IronType value.
        /// </summary>
        private bool isSelectable() {
            var isSelectable = (Finder.FindOrThrow<SelectionProvider>()
                .CurrentChoice as ISelectEntities).IsSelectable(model.EntityID, false, false);
            return !((AttributeDataComponent)model.Parent).GetAttribute(IronAttributes.IronType).Value.HasValue
                   && isSelectable;
        }

        private void selectEntity() {
            if (model != null) {
                var selectionProvider = Finder.FindOrThrow<SelectionProvider>();
                var currentChoice = selectionProvider.CurrentChoice;
                var selectEntities = currentChoice as ISelectEntities;
                if (selectEntities != null) { 
                    // Unlike isSelectable, this check passes true as its second argument.
                    if (selectEntities.IsSelectable(model.EntityID, true, false)) {
                        selectEntities.Select(model.EntityID);

                        if (currentChoice.MayAdvance && advanceSelectionIfAble) {
                            // Advancing starts from Root rather than from the current node.
                            // CurrentChoice is then read again, because advancing can replace it.
                            currentChoice.Root.Advance();
                            currentChoice = selectionProvider.CurrentChoice;
                            // When the new node has the kind "RavenChoice", the same entity is
                            // selected again in it. This recursion continues as long as each
                            // following node is also a RavenChoice and can advance.
                            if (currentChoice?.Kind == "RavenChoice") {
                                selectEntity();
                            }
                        }
                    }
                }
            }
        }
    }
}
