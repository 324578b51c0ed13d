using System.Collections.Generic;
using System.Linq;
using Canis.entities;
using Canis.utils.ids;
using IronCanis.match;
using solnerex.core.match;

namespace IronCanis.data
{
	/// <summary>
	/// The state of the combat under way, held by the playmat: who fights where, with which house
	/// cards and supports, and what changed the strengths.
	/// </summary>
	public class CombatInfo
	{
		public static readonly CombatInfo Empty = new CombatInfo();

		public CombatPhases combatPhase;
		public AccountID Attacker;
		public AccountID Defender;
		public EntityID combatZone;
		public EntityID AttackingFromLocation;
		public EntityID NeutralForce;
		public bool IsNeutralForceCombat;
		public EntityID AttackingCard;
		public EntityID DefendingCard;
		public List<SupportInfo> AttackingSupport = new List<SupportInfo>();
		public List<SupportInfo> DefendingSupport = new List<SupportInfo>();
		public List<SupportInfo> InitialDefendingSupport = new List<SupportInfo>();
		public int InitialAttackingStrength;
		public int InitialDefendingStrength;
		public bool HasAttackingOverride;
		public bool HasDefendingOverride;
		public bool HasSupportOverrides;
		public bool OverrideAffectsOpponent;
		public int? FinalAttackingOverride;
		public int? FinalDefendingOverride;
		public bool UsedValyiranSteelSword;
		public bool ReplacedTidesCard;

		public EntityComponent GetCombatZoneEntity(Canis.Match match) => ((IronMatch)match).Entities[combatZone];

		/// <summary>
		/// The attacker's strength as it stands: the final override when there is one, else the
		/// initial strength and the played house card's. Supports are not in it.
		/// </summary>
		public int AttackerScore(Canis.Match match) => FinalAttackingOverride ?? InitialAttackingStrength + cardStrength(match, AttackingCard);

		public int DefenderScore(Canis.Match match) => FinalDefendingOverride ?? InitialDefendingStrength + cardStrength(match, DefendingCard);

		private static int cardStrength(Canis.Match match, EntityID card)
		{
			return card != null && ((IronMatch)match).Entities.All.TryGetValue(card, out EntityComponent entity)
				? entity.GetAttribute(attributes.IronAttributes.Strength).Value ?? 0
				: 0;
		}

		/// <summary>
		/// The defender's pieces in the combat zone.
		/// </summary>
		public List<Entity> DefendingUnits(Canis.Match match)
		{
			return GetCombatZoneEntity(match).Children.Where(child => child.OwningPlayerID == Defender).Select(child => new Entity(child.EntityID)).ToList();
		}

		public List<EntityID> DefendingUnitIDs(Canis.Match match) => DefendingUnits(match).Select(unit => unit.EntityID).ToList();
	}
}
