/*
 * Prompt data for a friend-match invite. It carries the seat count, the decoded expansion settings
 * and the houses already taken, so the invite prompt can offer house choices. The body-only
 * constructor turns house selection off and leaves TotalSpots at zero and ConsumedHouses null. The
 * full constructor reads MaxPlayers and decodes the protobuf Data payload of the GameConfiguration
 * once, up front.
 */
using System.Collections.Generic;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.networking.protobuf;
using com.daysofwonder.async;
using iron.prompt.data;

namespace iron.asmodee
{
	public class FriendMatchInviteDataComponent : GenericPromptData
	{
		private readonly int totalSpots;
		private readonly IronGameConfiguration ironGameConfiguration;
		public int TotalSpots => totalSpots;
		
		/// <summary>
		/// This is an exact equality test. It is true only when ExpansionFlags equals
		/// FeastForCrows, and any other combined value gives false.
		/// </summary>
		public bool FeastForCrowsEnabled => this.ironGameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows;
		
		public bool DanceWithDragonsEnabled => this.ironGameConfiguration.ExpansionFlags == IronGameConfiguration.Types.Expansions.DanceWithDragons;

		public HashSet<FamilyHouses> ConsumedHouses { get; }
		public bool IsHouseSelectionEnabled { get; }


		public FriendMatchInviteDataComponent(string body, params PromptButton[] promptButtons) : base(body, promptButtons)
		{
			this.IsHouseSelectionEnabled = false;
		}
		
		public FriendMatchInviteDataComponent(GameConfiguration gameConfiguration, HashSet<FamilyHouses> consumedHouses, string body, params PromptButton[] promptButtons) : base(body, promptButtons)
		{
			this.totalSpots = gameConfiguration.MaxPlayers;
			// The expansion getters read this decoded copy, so a later change to gameConfiguration
			// does not reach them.
			this.ironGameConfiguration = IronGameConfiguration.Parser.ParseFrom(gameConfiguration.Data);
			this.ConsumedHouses = consumedHouses;
			this.IsHouseSelectionEnabled = true;
		}
	}
}
