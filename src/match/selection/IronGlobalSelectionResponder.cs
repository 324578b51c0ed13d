/*
 * Answers certain choices automatically, polling the current choice once per frame from match
 * initialisation until game over. A "MusterSingle" choice gets its first valid target. Any other
 * entity choice gets each valid target whose entity is named "OrderPool". After each selection,
 * the root advances when the choice allows it.
 */
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace iron.match.selection
{
    // for automated choices
    public class IronGlobalSelectionResponder : MonoBehaviour
    {
        /// <summary>
        /// Runs as a coroutine: it yields frame by frame until MatchData is initialised, then polls
        /// in the loop below.
        /// </summary>
        IEnumerator Start()
        {
            var selectionProvider = Finder.FindOrThrow<SelectionProvider>();
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();

            while (!ironMatch.MatchData.Initialized)
            {
                yield return null;
            }

            while (!ironMatch.MatchData.GameOver)
            {
                var currentChoice = selectionProvider.CurrentChoice;
                if (currentChoice is ISelectEntities isSelectableEntities)
                {
                    if (currentChoice.Kind == "MusterSingle")
                    {
                        // Takes the first entry LINQ returns from ValidTargets.
                        isSelectableEntities.Select(isSelectableEntities.ValidTargets().First());
                        if (currentChoice.MayAdvance)
                        {
                            currentChoice.Root.Advance();
                        }
                    }
                    else
                    {
                        foreach (var entityID in isSelectableEntities.ValidTargets())
                        {
                            EntityComponent entity;
                            // Valid targets that are not found in AnimationEntities.All are
                            // skipped.
                            if (ironMatch.MatchData.AnimationEntities.All.TryGetValue(entityID, out entity))
                            {
                                if (entity.EntityName == "OrderPool")
                                {
                                    isSelectableEntities.Select(entity.EntityID);
                                    if (currentChoice.MayAdvance)
                                    {
                                        currentChoice.Root.Advance();
                                    }
                                }
                            }
                        }
                    }
                }

                yield return null;
            }
        }
    }
}
