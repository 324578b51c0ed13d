/*
 * Fills the sliding vassal dialog with one slot per house choice that maps to a player. The text
 * after the first dot of each choice ID is parsed as a FamilyHouses value; an ID "x.Y" yields "Y".
 * For a parsed house that has a player, the next free slot gets a composition of the choice and a
 * clone of that player's entity. Filled slots are packed from slot 0, and the final loop hides
 * every slot that was not filled. Nodes other than CustomChoiceRequiredNode leave the slots
 * untouched.
 */
using System;
using Canis.extensions;
using solnerex.core;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.util;
using iron.match.selection.nodes;
using iron.match.ui;

using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
	public class VassalSelectionDialog : SlideOutSelectionDialog
	{
		[SerializeField]
		private SubscriptionProvider[] selectionProviders;

		protected override void populateDialog()
		{
			base.populateDialog();
			if (selectionNode is CustomChoiceRequiredNode customChoice)
			{ 
                IronEntities entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
                int providerPosition = 0;
				for (int i = 0; i < customChoice.Choices.Count; i++)
				{
                    // The slot is activated before the choice is checked; if the choice is
                    // skipped, the same slot is reused or hidden later.
                    selectionProviders[providerPosition].gameObject.SetActive(true);
                    var choice = customChoice.Choices[i];
					if (Enum.TryParse(choice.ID.Split('.')[1], out FamilyHouses family))
					{
						var playerEntity = entities.GetPlayerByHouse(family);
						if (playerEntity == null)
						{
							// providerPosition stays where it is, so the next valid choice
							// overwrites this slot or the final loop hides it.
							continue;
						}
                        var vassalChoice = new iron.match.components.VassalSelectDataComponent(choice);
                        selectionProviders[providerPosition].Data = new DataComposition(new DataComponent[]
                        {
                            vassalChoice,
                            playerEntity.Clone()
                        });
						providerPosition++;
                    }
                    else
                    {
                        // Indexed by slot; the trailing loop hides every slot
                        // from providerPosition on.
                        selectionProviders[providerPosition].gameObject.SetActive(false);
                    }
				}
                // Hides every slot from providerPosition on, including one activated for a choice
                // that was skipped last.
                for (int k = providerPosition; k < selectionProviders.Length; k++)
                {
                    selectionProviders[k].gameObject.SetActive(false);
                }
            }
		}
	}
}
