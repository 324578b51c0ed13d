/*
 * Presents an objective card and animates the owning player's score as the card is scored. Present
 * looks up the card and shows it in the public or the private slot according to its frame. It also
 * finds the owning player, writes that player's current score and sets Visible. When
 * Event_ObjectiveScored runs later, it adds the card's points for the player's house to the number
 * shown. It relies on the card and player fields set by Present, so Present must run first.
 * Event_PresentComplete sets Complete, and Dismiss clears Visible.
 */
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using IronCanis.data;
using IronCanis.data.attributes;
using Lotus.Util.Attributes;
using TMPro;
using UnityEngine;
using Command = solnerex.core.commands.Command;

namespace iron.match.animation
{
	public class ObjectivePresent : MonoBehaviour
	{
		public bool Complete { get; private set; }
		
		private readonly int PRESENT_HASH = Animator.StringToHash ("Visible");

		[SerializeField] private Animator anim;
		[SerializeField] private TMP_Text scoreText;

		[SerializeField] private SubscriptionProvider publicObjectiveProvider;
		[SerializeField] private SubscriptionProvider privateObjectiveProvider;

		private EntityComponent player;
		private EntityComponent card;

		public bool Animating
		{
			get
			{
				for (int i = 0; i < anim.layerCount; i++)
				{
					if (anim.GetCurrentAnimatorStateInfo(i).normalizedTime < 1)
						return true;
				}

				return false;
			}
		}

		public void Present(Canis.utils.ids.EntityID cardID)
		{
			card = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[cardID];

            // The card's frame picks the slot; the other slot is turned off so only one of them is
            // visible.
            var frame = (card as AttributeDataComponent).GetAttribute(IronAttributes.CardFrame).Value;
            if (frame == CardFrames.Objective)
            {
                publicObjectiveProvider.Data = card;
                publicObjectiveProvider.gameObject.SetActive(true);
                privateObjectiveProvider.gameObject.SetActive(false);
            }
            else
            {
                privateObjectiveProvider.Data = card;
                privateObjectiveProvider.gameObject.SetActive(true);
                publicObjectiveProvider.gameObject.SetActive(false);
            }
			
			// Complete is cleared here and set again only by Event_PresentComplete.
			Complete = false;
			var matchData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
			// A card without an owner of its own takes its parent's owner.
			var playerAccountId = (card.OwningPlayerID ?? card.Parent.OwningPlayerID);
			
			player = matchData.AnimationEntities.GetPlayerByAccount(playerAccountId);

            // The label starts from the player's stored score, before Event_ObjectiveScored adds
            // the card's points.
            var score = (player as AttributeDataComponent).GetAttribute(IronAttributes.Score).Value.ToString();
            scoreText.text = score;

			anim.SetBool(PRESENT_HASH, true);
		}

		public void Dismiss()
		{
			anim.SetBool(PRESENT_HASH, false);
		}

		public void Event_PresentComplete()
		{
			Complete = true;
		}

		public void Event_ObjectiveScored()
		{
			// A missing house attribute falls back to enum value 0.
			var house = (player as AttributeDataComponent).GetAttribute(IronAttributes.House).Value ?? 0;
			var score = getScoreForHouse(house);

			// The label text is the running total: for example, "5" plus 2 points becomes "7", and
			// each further call adds again.
			var scoreValue = int.Parse(scoreText.text);
			scoreValue += score;
			scoreText.text = scoreValue.ToString();
		}

		/// <summary>
		/// Reads the card's points attribute for one of the four houses in the switch; any other
		/// house, or a missing or null value, gives -1.
		/// </summary>
		private int getScoreForHouse(FamilyHouses house)
		{
			Canis.attributes.IAttribute<int?> scoreAttribute = null;

			switch (house)
			{
				case FamilyHouses.Stark:
					scoreAttribute = (card as AttributeDataComponent).GetAttribute(IronAttributes.AFFCStarkPoints);
					break;
				case FamilyHouses.Lannister:
					scoreAttribute = (card as AttributeDataComponent).GetAttribute(IronAttributes.AFFCLannisterPoints);
					break;
				case FamilyHouses.Baratheon:
					scoreAttribute = (card as AttributeDataComponent).GetAttribute(IronAttributes.AFFCBaratheonPoints);
					break;
				case FamilyHouses.Arryn:
					scoreAttribute = (card as AttributeDataComponent).GetAttribute(IronAttributes.AFFCArrynPoints);
					break;
			}

			if (scoreAttribute != null && scoreAttribute.Value != null)
				return scoreAttribute.Value.Value;
			
			// This -1 is added to the shown score like any other value.
			return -1;
		}
	}
}
