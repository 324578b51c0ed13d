using System.Collections.Generic;
using Canis.utils.ids;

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
		public int FinalAttackingOverride;
		public int FinalDefendingOverride;
		public bool UsedValyiranSteelSword;
		public bool ReplacedTidesCard;
	}
}
