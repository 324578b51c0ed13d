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
		/// The defender's pieces in the combat zone.
		/// </summary>
		public List<Entity> DefendingUnits(Canis.Match match)
		{
			return GetCombatZoneEntity(match).Children.Where(child => child.OwningPlayerID == Defender).Select(child => new Entity(child.EntityID)).ToList();
		}
	}
}
