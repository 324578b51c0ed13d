/*
 * Brings the combat presentation up to date with the combat phase stored in the playmat's
 * CombatInfo attribute, such as after a reconnect. The phase decides which presentation handlers
 * are queued. They are then played in the order they were queued, and CombatEnded is called only
 * when combat had already finished.
 */
using System.Collections;
using System.Collections.Generic;

using IronCanis.data;
using IronCanis.data.attributes;
using iron.match;
using iron.match.animation;
using iron.match.commands;
using iron.util;

using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;

namespace gamelib.match.animation
{
	public class CombatReconnecter : IronMatchCommand
	{
		private Queue<IEnumerator> catchupCommands = new Queue<IEnumerator>();

		protected override IEnumerator execute()
		{
			IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
			CombatPresentation presentation = Finder.FindOrThrow<CombatPresentation>();
			CombatInfo info = match.MatchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.CombatInfo).Value;
			
			switch (info.combatPhase)
			{
				case CombatPhases.CombatEnded:
					break;
				default:
					// These checks rely on the ordering of CombatPhases values. A phase after
					// SelectingHouse but before MovingArmies gets only the initiated handler,
					// while MovingArmies or later also gets combat started.
					if (info.combatPhase > CombatPhases.SelectingHouse)
						catchupCommands.Enqueue(presentation.HandleCombatInitiated());
					if (info.combatPhase < CombatPhases.MovingArmies) break;
					catchupCommands.Enqueue(presentation.HandleCombatStarted());

					global::IronCanis.match.IronMatch thisMatch = Finder.FindOrThrow<IronBaseMatch>().Match;
					EntityComponent sword = match.GetLocalPlayerEntity().GetChildByName("SwordToken");
					// House-card selection is replayed only in a Tides of Battle match where the
					// local player has a child entity named SwordToken.
					if (thisMatch.IsTidesOfBattle && sword != null)
					{
						catchupCommands.Enqueue(presentation.HandleHouseCardsSelected());
					}
					break;
			}
			
			// Queued handlers run first-in, first-out, and each is stepped to completion before
			// the next starts.
			while (catchupCommands.Count > 0)
			{
				IEnumerator command = catchupCommands.Dequeue();
				while (command.MoveNext())
				{
					yield return command.Current;
				}
			}

			if (info.combatPhase == CombatPhases.CombatEnded)
			{
				presentation.CombatEnded();
			}
		}

		public override bool Blocking { get { return true;  } }
	}
}
