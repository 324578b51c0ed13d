/*
 * Runs when the server sends a selection message. It closes any open offer, presents the wildling
 * card for a "RavenChoiceTopBottom" custom choice, reloads the selection filter and begins a new
 * offer from the message. A static queue holds selections prepared in advance. For non-tutorial
 * "MarchResolution" choices, TryCachedSelection replays them, selecting each entity still accepted
 * and advancing the offer.
 */
using Canis.utils.ids;
using Canis.utils.ui;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using IronCanis.data.attributes;
using IronCanis.networking.messages.outgoing;
using IronCanis.phase;
using iron.match.animation;
using Networking.selection.messages;
using System.Collections;
using System.Collections.Generic;
using solnerex.core.match.commands;
using iron.match.selection.hinting;
using UnityEngine;

namespace iron.match.selection
{
    public class SelectionMessageCommand : Command
    {
        readonly Networking.selection.messages.SelectionMessage message;
        public static Queue<List<EntityID>> cachedSelections = new Queue<List<EntityID>>();
        /// <summary>
        /// CacheSelection clears the queue before enqueuing, so through it only the newest list is
        /// kept.
        /// </summary>
        public static void CacheSelection (List<EntityID> ids)
        {
            ClearSelectionCache();
            cachedSelections.Enqueue(ids);
        }

        public static void ClearSelectionCache ()
        {
            cachedSelections.Clear();
        }

        [MessageCommandConstructor (IsOverride = true)]
        public SelectionMessageCommand(SelectionMessage message)
        {
            this.message = message;
        }

        protected override IEnumerator execute()
        {
            var selectionFilter = Finder.FindOrThrow<IronSelectionFilter>();
            var selectionProvider = Finder.FindOrThrow<SelectionProvider>();

            // The previous offer is ended and its filter cleaned before the new message is
            // processed.
            if (selectionProvider.CurrentOffer != null)
            {
                selectionProvider.EndOffer();
                selectionFilter.CleanFilter();
            }

            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();

            if (message is CustomChoiceRequired customChoice)
            {
                if (customChoice.Kind == "RavenChoiceTopBottom")
                {
                    var cardID = message.Attributes.GetAttribute(IronAttributes.WildlingCard).Value;
                    var card = ironMatch.MatchData.AnimationEntities.All[cardID];
                    var presentOverlord = Finder.FindOrThrow<PresentOverlord>();
                    var present = presentOverlord.PresentWildlingCard(card, true);
                    
                    if (present != null)
                    {
                        // Steps the presentation enumerator by hand and yields each value, so the
                        // command waits for the card presentation to finish before the offer
                        // begins.
                        while (present.MoveNext())
                        {
                            yield return present.Current;
                        }
                    }
                }
            }

            selectionFilter.Reload(ironMatch.MatchData.AnimationEntities.SelectionFilter, selectionProvider.CurrentOffer);

            selectionProvider.BeginOffer(message);
            // The Done gesture is shown when the reloaded filter is already complete. TryForce
            // then runs against the offer just begun.
            if (selectionFilter.FilterDone)
            {
                Finder.FindOrThrow<GestureHintManager>().ShowGesture(GestureKey.Done, true);
            }
            selectionFilter.TryForce();

            // CurrentChoice is read only after BeginOffer, so the kind checked is the new offer's
            // choice.
            if (!ironMatch.IsTutorial && cachedSelections.Count > 0 && selectionProvider.CurrentChoice.Kind == "MarchResolution")
            {
                TryCachedSelection();
            }
        }

        /// <summary>
        /// Dequeues one list and, for each ID, selects it and advances when the offer's current
        /// node selects entities and accepts that ID. The loop stops once no offer remains. For
        /// example, with cached [A, B], A is selected and the offer advances, then B is checked
        /// against the next node.
        /// </summary>
        public static void TryCachedSelection ()
        {
            if (cachedSelections.IsEmpty()) return;

            var selections = cachedSelections.Dequeue();
            foreach (var selection in selections)
            {
                SelectionProvider selectionProvider = Finder.FindOrThrow<SelectionProvider>();
                if (selectionProvider.CurrentOffer == null) break;
                var selectableEntity = selectionProvider.CurrentOffer.Current as ISelectEntities;
                if (selectableEntity != null && selectableEntity.IsSelectable(selection))
                {
                    selectableEntity.Select(selection);
                    selectionProvider.CurrentOffer.Advance();
                }
            }
        }
    }
}
