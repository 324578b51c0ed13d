/*
 * Central table of player preferences and config-file settings. Most entries are system prefs
 * created with their key and an optional default when the class initializes. Entries that depend
 * on the default config, or on another entry, are built in the static constructor.
 */
using Canis.platform;
using Canis.settings;
using iron.confighub;
using iron.data;
using iron.input;
using iron.prefs;
using solnerex.core.settings.config.definitions;
using solnerex.core.settings.playerPrefs;
using solnerex.core.settings.playerPrefs.definitions;
using solnerex.core.Unity.SOLNEREX;
using solnerex.core.video.settings;
using UnityEngine;
using static localization.TextLocalization;

namespace iron.prefs
{
	public static class Prefs
	{
		public static readonly ScreenPrefsDefinition Screen = new ScreenPrefsDefinition();
		/// <summary>
		/// Default volumes are 0.5 for music and 1 for effects. Both start unmuted.
		/// </summary>
		public static readonly FloatPrefDefinition MusicVolume = FloatPrefDefinition.SystemPref("musicVolume", 0.5f);
		public static readonly BoolPrefDefinition MusicMuted = BoolPrefDefinition.SystemPref("musicMuted", false);
		public static readonly FloatPrefDefinition SFXVolume = FloatPrefDefinition.SystemPref("sfxVolume", 1f);
		public static readonly BoolPrefDefinition SFXMuted = BoolPrefDefinition.SystemPref("sfxMuted");
		/// <summary>
		/// Integer progress counters, one for the tutorial and one per campaign.
		/// </summary>
		public static readonly IntPrefDefinition TutorialProgress = IntPrefDefinition.SystemPref("tutorialProgress");
		public static readonly IntPrefDefinition LannisterCampaignProgress = IntPrefDefinition.SystemPref("lannisterCampaignProgress");
		public static readonly IntPrefDefinition TyrellCampaignProgress = IntPrefDefinition.SystemPref("tyrellCampaignProgress");
		public static readonly IntPrefDefinition BaratheonCampaignProgress = IntPrefDefinition.SystemPref("baratheonCampaignProgress");
		public static readonly IntPrefDefinition GreyjoyCampaignProgress = IntPrefDefinition.SystemPref("greyjoyCampaignProgress");

		/// <summary>
		/// Config-file entry whose value is passed to SavedLocale, so it must be built before that
		/// entry.
		/// </summary>
		public static readonly StringConfigDefinition SettingNamespace;

		public static readonly BoolPrefDefinition StarRaidPower = BoolPrefDefinition.SystemPref("StarRaidPower");
		public static readonly BoolPrefDefinition LastCombatCardFromHandPlayed = BoolPrefDefinition.SystemPref("LastCombatCardFromHandPlayed");
		public static readonly BoolPrefDefinition GameofThronesDrawn = BoolPrefDefinition.SystemPref("GameofThronesDrawn");
		public static readonly BoolPrefDefinition GameofThronesShipDrawn = BoolPrefDefinition.SystemPref("GameofThronesShipDrawn");
		public static readonly BoolPrefDefinition NoLegalRetreat = BoolPrefDefinition.SystemPref("NoLegalRetreat");
		public static readonly BoolPrefDefinition AdjacentNeutralForce = BoolPrefDefinition.SystemPref("AdjacentNeutralForce");

		public static readonly BoolPrefDefinition StrategicView = BoolPrefDefinition.SystemPref("StrategicView");
		public static readonly BoolPrefDefinition AllianceSystem = BoolPrefDefinition.SystemPref("AllianceSystem");

		public static readonly BoolPrefDefinition SeenThreePlayerIntro = BoolPrefDefinition.SystemPref("SeenThreePlayerIntro");
		public static readonly BoolPrefDefinition SeenVassalsIntro = BoolPrefDefinition.SystemPref("SeenVassalsIntro");
		public static readonly BoolPrefDefinition SeenDanceWithDragonsIntro = BoolPrefDefinition.SystemPref("SeenDanceWithDragonsIntro");
		public static readonly BoolPrefDefinition SeenFeastForCrowsIntro = BoolPrefDefinition.SystemPref("SeenFeastForCrowsIntro");
		public static readonly BoolPrefDefinition PlayingIntroSequence = BoolPrefDefinition.SystemPref("PlayingIntroSequence");
		public static readonly BoolPrefDefinition SeenLiveModePrompt = BoolPrefDefinition.SystemPref("SeenLiveModePrompt");
		public static readonly BoolPrefDefinition TutorialCompleted = BoolPrefDefinition.SystemPref("TutorialCompleted");

		public static readonly BoolPrefDefinition SeenChallengesTeaser = BoolPrefDefinition.SystemPref("SeenChallengesTeaser");
		/// <summary>
		/// Defaults to an empty string when nothing is stored.
		/// </summary>
		public static readonly StringPrefDefinition LastMenuAnimatorState = StringPrefDefinition.SystemPref("LastMenuAnimatorState", string.Empty);
		
		/// <summary>
		/// Defaults to QWERTY.
		/// </summary>
		public static readonly EnumPrefDefinition<KeyboardLayout> KeyboardLayout = EnumPrefDefinition<KeyboardLayout>.SystemPref("KeyboardLayout", iron.input.KeyboardLayout.QWERTY);
		public static readonly BoolPrefDefinition SpawnedAzertyPrompt = BoolPrefDefinition.SystemPref("SpawnedAzertyPrompt");
		public static readonly BoolPrefDefinition SwitchedToFrench = BoolPrefDefinition.SystemPref("SwitchedToFrench");

		public static readonly StringPrefDefinition QueuedPlaymatPrompt = StringPrefDefinition.SystemPref("QueuedPlaymatPrompt", string.Empty);

		public static readonly BoolPrefDefinition FeastForCrowsPurchased = BoolPrefDefinition.SystemPref("FeastForCrowsPurchased");
		public static readonly BoolPrefDefinition DanceWithDragonsPurchased = BoolPrefDefinition.SystemPref("DanceWithDragonsPurchased");

		public static readonly BoolPrefDefinition UseDeviceLocale;
		public static readonly EnumPrefDefinition<Locale> SavedLocale;

		public static readonly StringConfigDefinition NonceURL;
		public static readonly StringConfigDefinition ObbURL;

		public static readonly StringConfigDefinition CommerceURL;
		public static readonly StringPrefDefinition AnonymousClaimToken = StringPrefDefinition.SystemPref("AnonymousClaimToken", "ANONYMOUS_CLAIM_TOKEN_PLACEHOLDER");

		/// <summary>
		/// One of the few bool prefs here that defaults to true.
		/// </summary>
		public static readonly BoolPrefDefinition ShowOnlineInfoPrompt = BoolPrefDefinition.SystemPref("ShowOnlineInfoPrompt", true);

		/// <summary>
		/// Field initializers run before this body. The SystemPref entries above therefore exist
		/// before AccountPrefFormatter is assigned, and only the entries built here come after it
		/// and after the default config.
		/// </summary>
		static Prefs()
		{
			SimpleSettings.AccountPrefFormatter = new AccountPrefFormatter();

			// Loads game.cfg from the persistent data path in the editor and from the data path
			// otherwise. This must happen before any StringConfigDefinition below is created.
			ConfigDefinition.InitializeDefaultConfig((Application.isEditor ? SOLNEREXApplication.persistentDataPath : SOLNEREXApplication.dataPath), "game.cfg");
			// Defaults to "Editor" inside the editor and to an empty string in builds.
			SettingNamespace = new StringConfigDefinition(nameof(SettingNamespace), Application.isEditor ? "Editor" : string.Empty);

			UseDeviceLocale = new BoolPrefDefinition("UseDeviceLocale", false, true);
			
			// Reads SettingNamespace at this point, so later changes to that setting do not reach
			// this definition.
			SavedLocale = new EnumPrefDefinition<Locale>(nameof(SavedLocale), false, 0, SettingNamespace.Get());

			// Stored under the config key "GameLicenseURL", not the field name.
			NonceURL = new StringConfigDefinition("GameLicenseURL", "https://api.boardgame-backend.example/prod/account/v2/googleplay");

			ObbURL = new StringConfigDefinition("ObbURL", "https://assets.boardgame-backend.example");

			CommerceURL = new StringConfigDefinition("CommerceURL", "https://api.boardgame-backend.example/prod/commerce/v1/");
		}
	}
}
