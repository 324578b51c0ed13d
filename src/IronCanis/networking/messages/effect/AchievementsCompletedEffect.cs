/*
 * A plain data effect that pairs one account with the achievements it completed, and holds no
 * logic of its own.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using IronCanis.achievements;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A player completed achievements.
	/// </summary>
	public class AchievementsCompletedEffect
	{
		public AccountID accountID;
		/// <summary>
		/// Starts as null because no list is created here; whoever builds the effect must assign
		/// one.
		/// </summary>
		public List<IronAchievements> completedAchievements;
	}
}
