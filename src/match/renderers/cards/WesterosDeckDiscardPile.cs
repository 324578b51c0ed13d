/*
 * Each time it is enabled, fills a fixed list of card slots from the children of a named playmat
 * entity. Slot i is activated and given a DataComposition wrapping a clone of child i; slots
 * beyond the child count are hidden. The data is only set in OnEnable, so it is refreshed only
 * when the component is enabled again.
 */
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.attributes;
using UnityEngine;
using solnerex.core.data;
using iron.util;
using IronCanis.data.attributes;
using System.Collections.Generic;
using IronCanis.data;

namespace iron.match.renderers.cards
{
    public sealed class WesterosDeckDiscardPile : MonoBehaviour
    {
        [EntityName]
        [SerializeField] private string entityName;

        [SerializeField] private List<SubscriptionProvider> cards;

        private void OnEnable()
        {
            setWesterosDeckData();
        }

        private void setWesterosDeckData()
        {
            var westerosEntity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat.GetChildByName(entityName);
            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i];
                // Children beyond the number of slots are not shown; with fewer children, the
                // extra slots are deactivated.
                if (i < westerosEntity.Children.Count)
                {
                    card.gameObject.SetActive(true);
                    card.Data = new DataComposition(westerosEntity.Children[i].Clone());
                }
                else
                {
                    card.gameObject.SetActive(false);
                }
            }
        }
    }
}
