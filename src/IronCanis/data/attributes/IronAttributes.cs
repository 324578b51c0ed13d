/*
 * Declares every attribute the game stores on its entities and log entries, each as a typed
 * definition that pairs a numeric key with the field's own name. The other classes read and write
 * values through these definitions, for example `GetAttribute(IronAttributes.House)` and
 * `IronAttributes.GameLogID.Factory(id)`, so the value's type is fixed by the definition. Value
 * types are wrapped as nullable, and reference types are used directly, so any attribute can be
 * unset and readers supply their own fallback. `Definitions` gathers all the fields by reflection,
 * so a new public static definition joins it without being registered anywhere.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using IronCanis.match;
using IronCanis.scenario;

namespace IronCanis.data.attributes
{
	/// <summary>
	/// The game's attribute definitions, each a public static field here; keys never change.
	/// </summary>
	public static class IronAttributes
	{
		/// <summary>
		/// Stamped on log entries by `GameLogMessage.WithRound`; like the other nullable ints it
		/// reads as null until set.
		/// </summary>
		public static readonly AttributeDefinition<int?> Round = new AttributeDefinition<int?>(100, nameof(Round));
		/// <summary>
		/// Holds `TurnCycle` values as plain ints, so `ActionPhase_Operations_Main` is stored as 1
		/// and must be cast when compared.
		/// </summary>
		public static readonly AttributeDefinition<int?> Phase = new AttributeDefinition<int?>(101, nameof(Phase));
		public static readonly AttributeDefinition<int?> ActionSubPhase = new AttributeDefinition<int?>(102, nameof(ActionSubPhase));
		/// <summary>
		/// Stores `Phases` as an int, and 1 (the influence-track bidding) has no named member, so
		/// that case is recognised only by its raw value.
		/// </summary>
		public static readonly AttributeDefinition<int?> SelectionPhase = new AttributeDefinition<int?>(103, nameof(SelectionPhase));
		public static readonly AttributeDefinition<bool?> GameOver = new AttributeDefinition<bool?>(104, nameof(GameOver));
		public static readonly AttributeDefinition<string> GameOverReason = new AttributeDefinition<string>(105, nameof(GameOverReason));
		public static readonly AttributeDefinition<bool?> Restore = new AttributeDefinition<bool?>(106, nameof(Restore));
		/// <summary>
		/// `GameLogMessage.IsReconnect` compares with `== true`, so an unset value reads as false.
		/// </summary>
		public static readonly AttributeDefinition<bool?> IsReconnect = new AttributeDefinition<bool?>(107, nameof(IsReconnect));
		/// <summary>
		/// `IronPlayer` reads this with `IronTypes.None` as the fallback, so an untyped entity
		/// never matches a wanted type; `IronPlaymat.HasGarrison` reads it with null instead.
		/// </summary>
		public static readonly AttributeDefinition<IronTypes?> IronType = new AttributeDefinition<IronTypes?>(108, nameof(IronType));
		/// <summary>
		/// Players and board areas both carry it: an area counts as controlled by a player when the
		/// two `House` values are equal.
		/// </summary>
		public static readonly AttributeDefinition<FamilyHouses?> House = new AttributeDefinition<FamilyHouses?>(109, nameof(House));
		public static readonly AttributeDefinition<FamilyHouses?> HomeArea = new AttributeDefinition<FamilyHouses?>(110, nameof(HomeArea));
		public static readonly AttributeDefinition<IronNodeIndex?> Index = new AttributeDefinition<IronNodeIndex?>(111, nameof(Index));
		public static readonly AttributeDefinition<ArchetypeID> ArchID = new AttributeDefinition<ArchetypeID>(112, nameof(ArchID));
		public static readonly AttributeDefinition<List<ArchetypeID>> Deck = new AttributeDefinition<List<ArchetypeID>>(113, nameof(Deck));
		/// <summary>
		/// The field shares its name with its value type; C# resolves the type argument to the
		/// type, so the declaration compiles as it stands.
		/// </summary>
		public static readonly AttributeDefinition<CombatInfo> CombatInfo = new AttributeDefinition<CombatInfo>(114, nameof(CombatInfo));
		public static readonly AttributeDefinition<LocalizableText> Description = new AttributeDefinition<LocalizableText>(115, nameof(Description));
		public static readonly AttributeDefinition<LocalizableText> Description2 = new AttributeDefinition<LocalizableText>(116, nameof(Description2));
		public static readonly AttributeDefinition<string> Image = new AttributeDefinition<string>(117, nameof(Image));
		public static readonly AttributeDefinition<CardFrames?> CardFrame = new AttributeDefinition<CardFrames?>(118, nameof(CardFrame));
		public static readonly AttributeDefinition<int?> Score = new AttributeDefinition<int?>(119, nameof(Score));
		public static readonly AttributeDefinition<int?> Power = new AttributeDefinition<int?>(120, nameof(Power));
		public static readonly AttributeDefinition<int?> Supply = new AttributeDefinition<int?>(121, nameof(Supply));
		public static readonly AttributeDefinition<int?> SupplyAfterReconciliation = new AttributeDefinition<int?>(122, nameof(SupplyAfterReconciliation));
		/// <summary>
		/// A reference type, so it needs no nullable wrapper and an unset value is simply null.
		/// </summary>
		public static readonly AttributeDefinition<Dictionary<int, List<int>>> SupplyData = new AttributeDefinition<Dictionary<int, List<int>>>(123, nameof(SupplyData));
		public static readonly AttributeDefinition<int?> Strength = new AttributeDefinition<int?>(124, nameof(Strength));
		public static readonly AttributeDefinition<int?> Swords = new AttributeDefinition<int?>(125, nameof(Swords));
		public static readonly AttributeDefinition<int?> Fortifications = new AttributeDefinition<int?>(126, nameof(Fortifications));
		public static readonly AttributeDefinition<int?> Skulls = new AttributeDefinition<int?>(127, nameof(Skulls));
		public static readonly AttributeDefinition<int?> BidAmount = new AttributeDefinition<int?>(128, nameof(BidAmount));
		public static readonly AttributeDefinition<int?> TotalLandAreaControlled = new AttributeDefinition<int?>(129, nameof(TotalLandAreaControlled));
		/// <summary>
		/// One points attribute per house rather than a single map, so each is read and set on its
		/// own.
		/// </summary>
		public static readonly AttributeDefinition<int?> AFFCArrynPoints = new AttributeDefinition<int?>(130, nameof(AFFCArrynPoints));
		public static readonly AttributeDefinition<int?> AFFCBaratheonPoints = new AttributeDefinition<int?>(131, nameof(AFFCBaratheonPoints));
		public static readonly AttributeDefinition<int?> AFFCLannisterPoints = new AttributeDefinition<int?>(132, nameof(AFFCLannisterPoints));
		public static readonly AttributeDefinition<int?> AFFCStarkPoints = new AttributeDefinition<int?>(133, nameof(AFFCStarkPoints));
		public static readonly AttributeDefinition<List<IronNodeIndex>> AFFCObjectiveAreas = new AttributeDefinition<List<IronNodeIndex>>(134, nameof(AFFCObjectiveAreas));
		public static readonly AttributeDefinition<List<IronNodeIndex>> AFFCObjectiveAreas2 = new AttributeDefinition<List<IronNodeIndex>>(135, nameof(AFFCObjectiveAreas2));
		public static readonly AttributeDefinition<bool?> HasPort = new AttributeDefinition<bool?>(136, nameof(HasPort));
		public static readonly AttributeDefinition<bool?> HasStar = new AttributeDefinition<bool?>(137, nameof(HasStar));
		public static readonly AttributeDefinition<bool?> IsActive = new AttributeDefinition<bool?>(138, nameof(IsActive));
		public static readonly AttributeDefinition<bool?> IsInNetPower = new AttributeDefinition<bool?>(139, nameof(IsInNetPower));
		public static readonly AttributeDefinition<bool?> IsVassal = new AttributeDefinition<bool?>(140, nameof(IsVassal));
		public static readonly AttributeDefinition<bool?> LockedArea = new AttributeDefinition<bool?>(141, nameof(LockedArea));
		public static readonly AttributeDefinition<bool?> MustDrawCard = new AttributeDefinition<bool?>(142, nameof(MustDrawCard));
		public static readonly AttributeDefinition<bool?> ObjectivesButtonActive = new AttributeDefinition<bool?>(143, nameof(ObjectivesButtonActive));
		public static readonly AttributeDefinition<bool?> Routed = new AttributeDefinition<bool?>(144, nameof(Routed));
		public static readonly AttributeDefinition<bool?> FilterDone = new AttributeDefinition<bool?>(145, nameof(FilterDone));
		public static readonly AttributeDefinition<bool?> ForceDone = new AttributeDefinition<bool?>(146, nameof(ForceDone));
		public static readonly AttributeDefinition<int?> FilterIntChoice = new AttributeDefinition<int?>(147, nameof(FilterIntChoice));
		public static readonly AttributeDefinition<int?> ForceIntChoice = new AttributeDefinition<int?>(148, nameof(ForceIntChoice));
		/// <summary>
		/// Holds a localizable text, not a flag, although its name reads like a yes/no value.
		/// </summary>
		public static readonly AttributeDefinition<LocalizableText> IsSelecting = new AttributeDefinition<LocalizableText>(149, nameof(IsSelecting));
		public static readonly AttributeDefinition<AccountID> IsVassalTo = new AttributeDefinition<AccountID>(150, nameof(IsVassalTo));
		public static readonly AttributeDefinition<AccountID> SelectingForVassal = new AttributeDefinition<AccountID>(151, nameof(SelectingForVassal));
		public static readonly AttributeDefinition<List<AccountID>> CommandsVassals = new AttributeDefinition<List<AccountID>>(152, nameof(CommandsVassals));
		public static readonly AttributeDefinition<List<AccountID>> VisibleToAccounts = new AttributeDefinition<List<AccountID>>(153, nameof(VisibleToAccounts));
		public static readonly AttributeDefinition<AccountID> InteractionPlayer1 = new AttributeDefinition<AccountID>(154, nameof(InteractionPlayer1));
		public static readonly AttributeDefinition<AccountID> InteractionPlayer2 = new AttributeDefinition<AccountID>(155, nameof(InteractionPlayer2));
		public static readonly AttributeDefinition<EntityID> AttributeActivePlayerId = new AttributeDefinition<EntityID>(156, nameof(AttributeActivePlayerId));
		/// <summary>
		/// `GameLogMessage` keeps an entry's region here, and `GetRegion` falls back to
		/// `EntityID.Empty` when it is unset.
		/// </summary>
		public static readonly AttributeDefinition<EntityID> EntityIDAttribute = new AttributeDefinition<EntityID>(157, nameof(EntityIDAttribute));
		public static readonly AttributeDefinition<EntityID> ScoredCard = new AttributeDefinition<EntityID>(158, nameof(ScoredCard));
		public static readonly AttributeDefinition<EntityID> WildlingCard = new AttributeDefinition<EntityID>(159, nameof(WildlingCard));
		public static readonly AttributeDefinition<EntityID> WesterosCardPhaseOne = new AttributeDefinition<EntityID>(160, nameof(WesterosCardPhaseOne));
		public static readonly AttributeDefinition<EntityID> WesterosCardPhaseTwo = new AttributeDefinition<EntityID>(161, nameof(WesterosCardPhaseTwo));
		public static readonly AttributeDefinition<EntityID> WesterosCardPhaseThree = new AttributeDefinition<EntityID>(162, nameof(WesterosCardPhaseThree));
		/// <summary>
		/// An index kept as an int, unlike the three Westeros card slots above it, which hold
		/// entity ids.
		/// </summary>
		public static readonly AttributeDefinition<int?> ActiveWesterosCard = new AttributeDefinition<int?>(163, nameof(ActiveWesterosCard));
		public static readonly AttributeDefinition<int?> WildlingIndex = new AttributeDefinition<int?>(164, nameof(WildlingIndex));
		public static readonly AttributeDefinition<EntityID> FilterSelectionStepOne = new AttributeDefinition<EntityID>(165, nameof(FilterSelectionStepOne));
		public static readonly AttributeDefinition<EntityID> FilterSelectionStepTwo = new AttributeDefinition<EntityID>(166, nameof(FilterSelectionStepTwo));
		public static readonly AttributeDefinition<EntityID> ForceSelectionStepOne = new AttributeDefinition<EntityID>(167, nameof(ForceSelectionStepOne));
		public static readonly AttributeDefinition<EntityID> ForceSelectionStepTwo = new AttributeDefinition<EntityID>(168, nameof(ForceSelectionStepTwo));
		public static readonly AttributeDefinition<EntityID[]> FilterManySelectionStepOne = new AttributeDefinition<EntityID[]>(169, nameof(FilterManySelectionStepOne));
		public static readonly AttributeDefinition<List<EntityID>> FiniteSelectionOfEntities = new AttributeDefinition<List<EntityID>>(170, nameof(FiniteSelectionOfEntities));
		public static readonly AttributeDefinition<List<string>> ForceSelectionList = new AttributeDefinition<List<string>>(171, nameof(ForceSelectionList));
		public static readonly AttributeDefinition<EntityID[]> PlayedOrders = new AttributeDefinition<EntityID[]>(172, nameof(PlayedOrders));
		public static readonly AttributeDefinition<List<EntityID>> SeaPath = new AttributeDefinition<List<EntityID>>(173, nameof(SeaPath));
		public static readonly AttributeDefinition<List<EntityID>> TriggerIDs = new AttributeDefinition<List<EntityID>>(174, nameof(TriggerIDs));
		public static readonly AttributeDefinition<List<OrderTypes>> OrderType = new AttributeDefinition<List<OrderTypes>>(175, nameof(OrderType));
		/// <summary>
		/// `Tracks.Fiefdom` and `Tracks.Fiefdoms` are the same value, so a bid stored under either
		/// name reads back as equal to both.
		/// </summary>
		public static readonly AttributeDefinition<Tracks?> CurrentlyBiddingOnTrack = new AttributeDefinition<Tracks?>(176, nameof(CurrentlyBiddingOnTrack));
		public static readonly AttributeDefinition<List<VisualElements>> HiddenElements = new AttributeDefinition<List<VisualElements>>(177, nameof(HiddenElements));
		public static readonly AttributeDefinition<List<FamilyHouses>> IronThroneTrack = new AttributeDefinition<List<FamilyHouses>>(178, nameof(IronThroneTrack));
		/// <summary>
		/// `IronPlaymat.GetFiefdomIndex` reads this list with an empty list as the fallback, so
		/// position 0 is the first house and a house not in it gives -1; for example, with [Stark,
		/// Lannister], Lannister gives 1.
		/// </summary>
		public static readonly AttributeDefinition<List<FamilyHouses>> FiefdomTrack = new AttributeDefinition<List<FamilyHouses>>(179, nameof(FiefdomTrack));
		public static readonly AttributeDefinition<List<FamilyHouses>> KingsCourtTrack = new AttributeDefinition<List<FamilyHouses>>(180, nameof(KingsCourtTrack));
		/// <summary>
		/// Each track has a spot attribute holding a plain int, in the same order as the three
		/// track lists.
		/// </summary>
		public static readonly AttributeDefinition<int?> IronThroneSpot = new AttributeDefinition<int?>(181, nameof(IronThroneSpot));
		public static readonly AttributeDefinition<int?> FiefdomSpot = new AttributeDefinition<int?>(182, nameof(FiefdomSpot));
		public static readonly AttributeDefinition<int?> KingsCourtSpot = new AttributeDefinition<int?>(183, nameof(KingsCourtSpot));
		public static readonly AttributeDefinition<List<int>> KingsCourtData = new AttributeDefinition<List<int>>(184, nameof(KingsCourtData));
		/// <summary>
		/// `Objectives` and `CompletedObjectives` are arrays rather than lists, so changing one
		/// means setting a whole new array.
		/// </summary>
		public static readonly AttributeDefinition<Objective[]> Objectives = new AttributeDefinition<Objective[]>(185, nameof(Objectives));
		public static readonly AttributeDefinition<int[]> CompletedObjectives = new AttributeDefinition<int[]>(186, nameof(CompletedObjectives));
		public static readonly AttributeDefinition<List<LocalizableText>> SpecialRules = new AttributeDefinition<List<LocalizableText>>(187, nameof(SpecialRules));
		public static readonly AttributeDefinition<List<LocalizableText>> SpecialRulesTitle = new AttributeDefinition<List<LocalizableText>>(188, nameof(SpecialRulesTitle));
		public static readonly AttributeDefinition<List<LocalizableText>> WinConditionDescription = new AttributeDefinition<List<LocalizableText>>(189, nameof(WinConditionDescription));
		public static readonly AttributeDefinition<IronNodeIndex[]> StartingFootmen = new AttributeDefinition<IronNodeIndex[]>(190, nameof(StartingFootmen));
		public static readonly AttributeDefinition<IronNodeIndex[]> StartingKnights = new AttributeDefinition<IronNodeIndex[]>(191, nameof(StartingKnights));
		public static readonly AttributeDefinition<IronNodeIndex[]> StartingShips = new AttributeDefinition<IronNodeIndex[]>(192, nameof(StartingShips));
		public static readonly AttributeDefinition<IronNodeIndex[]> StartingSiegeEngines = new AttributeDefinition<IronNodeIndex[]>(193, nameof(StartingSiegeEngines));
		public static readonly AttributeDefinition<LocalizableText> LogText = new AttributeDefinition<LocalizableText>(194, nameof(LogText));
		/// <summary>
		/// `GameLogMessage.GetLogType` treats an unset value as `LogTypes.Public`, so an entry
		/// without a type counts as public.
		/// </summary>
		public static readonly AttributeDefinition<LogTypes?> LogType = new AttributeDefinition<LogTypes?>(195, nameof(LogType));
		/// <summary>
		/// `WithRandomID` fills this from `Random.Next()`, which never returns a negative value;
		/// `GetID` reads 0 when it is unset.
		/// </summary>
		public static readonly AttributeDefinition<int?> GameLogID = new AttributeDefinition<int?>(196, nameof(GameLogID));
		public static readonly AttributeDefinition<int?> GameLogVersion = new AttributeDefinition<int?>(197, nameof(GameLogVersion));
		/// <summary>
		/// `GameLogMessage.Truncate` cuts this to its first 256 characters; a shorter or null
		/// flavor is left as it is.
		/// </summary>
		public static readonly AttributeDefinition<string> GameLogFlavor = new AttributeDefinition<string>(198, nameof(GameLogFlavor));
		public static readonly AttributeDefinition<AccountID> GameLogReceiver = new AttributeDefinition<AccountID>(199, nameof(GameLogReceiver));
		public static readonly AttributeDefinition<AccountID> GameLogRequester = new AttributeDefinition<AccountID>(200, nameof(GameLogRequester));
		/// <summary>
		/// Kept in the order the entry's text names the houses, so reordering the list would change
		/// which house fills which place in the text.
		/// </summary>
		public static readonly AttributeDefinition<List<FamilyHouses>> GameLogPlayers = new AttributeDefinition<List<FamilyHouses>>(201, nameof(GameLogPlayers));
		/// <summary>
		/// Log entries compare equal when their non-null attributes, sorted by name and serialized,
		/// match, so two identical entries count as one.
		/// </summary>
		public static readonly AttributeDefinition<List<GameLogMessage>> GameLogs = new AttributeDefinition<List<GameLogMessage>>(202, nameof(GameLogs));
		/// <summary>
		/// The only key outside the 100 to 205 run the other fields use; all 107 keys are distinct,
		/// and a new definition needs a key none of them uses.
		/// </summary>
		public static readonly AttributeDefinition<string> OnlineFeature = new AttributeDefinition<string>(400127, nameof(OnlineFeature));
		public static readonly AttributeDefinition<int?> EntityComponentTypeID = new AttributeDefinition<int?>(203, nameof(EntityComponentTypeID));
		public static readonly AttributeDefinition<bool?> CompletedScenarioTasks = new AttributeDefinition<bool?>(204, nameof(CompletedScenarioTasks));
		/// <summary>
		/// The last key of the run, 205; every value from 100 to 205 is used exactly once.
		/// </summary>
		public static readonly AttributeDefinition<List<int>> WildlingData = new AttributeDefinition<List<int>>(205, nameof(WildlingData));

		/// <summary>
		/// Rebuilt by reflection on every read: it takes each public static field, reads it with a
		/// null instance (as static fields allow) and keeps those that are `AttributeDefinition`s.
		/// The property itself is not a field, so it never lists itself. Reflection does not
		/// promise the order of the fields, so callers should not depend on it.
		/// </summary>
		public static IEnumerable<AttributeDefinition> Definitions =>
			typeof(IronAttributes).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Select(field => field.GetValue(null))
				.OfType<AttributeDefinition>();
	}
}
