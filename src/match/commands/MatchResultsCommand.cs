/*
 * Shows the end of a match and then marks it over. The winner is the first entry of the results,
 * and a victory animation plays only for seven-castle matches. Then either the tutorial/campaign
 * end prompt or the standard end prompt is shown with the same message. Tutorial and campaign wins
 * advance the stored progress and may send the campaign achievement, and offline games publish
 * leaderboard scores. After the shown prompt reports GameOver, the command may show a one-time
 * teaser, drops the curtain, records the menu state and calls SetGameOver.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using solnerex.core;
using IronCanis.networking.messages;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.prompt.data;
using iron.client.prompt.prompts;
using IronCanis.achievements;
using iron.achievements;
using IronCanis.data.deck;
using IronCanis.data.match.settings;
using IronCanis.match;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.settings.playerPrefs;
using iron.match.ui;
using iron.prefs;

namespace iron.match.commands {
	public class MatchResultsCommand : IronMatchCommand {
		private readonly MatchResults message;

		/// <summary>
		/// Castle target of a standard match; any other CastlesToWin value skips the victory
		/// animation below.
		/// </summary>
		private const int StandardCastles = 7;

		[MessageCommandConstructor]
		public MatchResultsCommand(MatchResults message) {
			this.message = message;
		}

		protected override IEnumerator execute() {
			// Winner
			var initialPlayerResults = new List<PlayerResults>(message.players);
			var winnerId = message.players.First().accountID;

			// Cache misc references
			var ironMatch = Finder.FindOrThrow<IronBaseMatch>();

			// Show standard victory animation
			var matchSettings = (IronMatchInitData) ironMatch.Match.matchInitData;
			if(matchSettings.CastlesToWin == StandardCastles) {
				var showMatchVictory = new ShowMatchVictoryCommand(winnerId);
				while (showMatchVictory.MoveNext()) {
					yield return showMatchVictory.Current;
				}
			}

			// Show Game Over prompts
			EndGamePrompt endGamePrompt = null;
			TutorialCampaignEndGamePrompt tutCampaignPrompt = null;
			var isTutorialOrCampaign = (ironMatch.Match.IsTutorial || ironMatch.Match.IsCampaign);
			if (isTutorialOrCampaign) {
				// It's a Tutorial or Campaign game
				tutCampaignPrompt = Finder.FindOrThrow<TutorialCampaignEndGamePrompt>();
				tutCampaignPrompt.Show(message);
			} else {
				// It's normal/tourney game
				endGamePrompt = Finder.FindOrThrow<EndGamePrompt>();
				endGamePrompt.Show(message);
			}

			// Achievements & analytics
			if (ironMatch.Match.IsTutorial || ironMatch.Match.IsCampaign) {
				// A match counts as won locally if the winner ID equals either the local account
				// ID or the owner of the local player entity.
				var isWinner = winnerId == ironMatch.GetLocalAccountID() ||
				               winnerId == ironMatch.GetLocalPlayerEntity().OwningPlayerID;
				if (isWinner) {
					SetScenarioProgress(ironMatch.GetScenarioKey());
					this.trySendCampaignGamesCompletedAchievement();
				}
			}
			// Leaderboard scores are published only for matches that are not online, and the
			// command waits for the publish to finish.
			if (!ironMatch.IsOnline) {
				var publishScore = new PublishLeaderboardScore(initialPlayerResults);
				while (publishScore.MoveNext()) {
					yield return publishScore.Current;
				}
			}

			// Wait for the playmat to animate up and the user to hit the continue button
			if (isTutorialOrCampaign) {
				// Tutorial/campaign
				while (!tutCampaignPrompt.GameOver) {
					yield return null;
				}
			} else {
				// Normal/Tourney mode
				while (!endGamePrompt.GameOver) {
					yield return null;
				};
			}

			// Teaser
			var showChallengesTeaser = ironMatch.GetScenarioKey() == "Tutorial03";
			GenericPrompt teaserPrompt = null;

			// The pref is set as soon as the teaser is shown, so it appears at most once even if
			// the player never answers it.
			if (showChallengesTeaser && !Prefs.SeenChallengesTeaser.Get()) {
				teaserPrompt = this.showChallengesTeaser();
				Prefs.SeenChallengesTeaser.Set(true);
			}

			var seenChallengesTeaser = false;
			if (teaserPrompt != null) {
				while (!teaserPrompt.Resolved) {
					yield return null;
				}

				// A result of 1 counts as accepting the teaser, which sends the menu to the
				// campaign state below instead of the tutorial state.
				seenChallengesTeaser = teaserPrompt.Result == 1;
			}

			// Play curtain anim
			var playmatCurtain = Finder.FindOrThrow<animation.PlaymatCurtain>();
			playmatCurtain.DropCurtain();

			// Set state to mode we were just in (until animation teleports to tutorial menu)
			if (ironMatch.Match.IsTutorial && !seenChallengesTeaser) {
				Prefs.LastMenuAnimatorState.Set("TutorialOn");
			} else if (ironMatch.Match.IsCampaign || seenChallengesTeaser) {
				Prefs.LastMenuAnimatorState.Set("CampaignOn");
			}

			// Last step, after the curtain and menu state are set: PlayMatchCommand waits on
			// MatchData.GameOver before tearing the match down.
			ironMatch.MatchData.SetGameOver();

		}

		/// <summary>
		/// Maps a scenario key to one progress pref and the step that scenario stands for, then
		/// raises the pref to that step but never lowers it. Example: winning Campaign02 with the
		/// pref at 0 stores 2, and replaying Campaign01 afterwards leaves 2. Unknown keys leave
		/// progress null, so nothing is written.
		/// </summary>
		public void SetScenarioProgress(string scenarioKey) {
			PrefSetting<int> progress = null;
			int progressVal = 0;
			switch (scenarioKey) {
				// Tutorial
				case "Tutorial01":
					progress = Prefs.TutorialProgress.Get();
					progressVal = 1;
					break;
				case "Tutorial02":
					progress = Prefs.TutorialProgress.Get();
					progressVal = 2;
					break;
				case "Tutorial03":
					progress = Prefs.TutorialProgress.Get();
					progressVal = 3;
					break;
				// Campaign
				case "Campaign01":
					progress = Prefs.LannisterCampaignProgress.Get();
					progressVal = 1;
					break;
				case "Campaign02":
					progress = Prefs.LannisterCampaignProgress.Get();
					progressVal = 2;
					break;
				case "Campaign03":
					progress = Prefs.LannisterCampaignProgress.Get();
					progressVal = 3;
					break;
				case "Campaign04":
					progress = Prefs.TyrellCampaignProgress.Get();
					progressVal = 1;
					break;
				case "Campaign05":
					progress = Prefs.TyrellCampaignProgress.Get();
					progressVal = 2;
					break;
				case "Campaign06":
					progress = Prefs.BaratheonCampaignProgress.Get();
					progressVal = 1;
					break;
				case "Campaign07":
					progress = Prefs.BaratheonCampaignProgress.Get();
					progressVal = 2;
					break;
				case "Campaign08":
					progress = Prefs.BaratheonCampaignProgress.Get();
					progressVal = 3;
					break;
				case "Campaign09":
					progress = Prefs.GreyjoyCampaignProgress.Get();
					progressVal = 1;
					break;
				case "Campaign10":
					progress = Prefs.GreyjoyCampaignProgress.Get();
					progressVal = 2;
					break;
			}

			// Set
			if (progress != null && progress.Get() < progressVal) {
				progress.Set(progressVal);
			}
		}

		/// <summary>
		/// Sends the campaign-complete achievement only when each campaign pref holds exactly the
		/// highest step SetScenarioProgress writes for it: 3, 2, 3 and 2.
		/// </summary>
		private void trySendCampaignGamesCompletedAchievement() {
			int lannisterProgress = Prefs.LannisterCampaignProgress.Get().Get();
			int tyrellProgress = Prefs.TyrellCampaignProgress.Get().Get();
			int baratheonProgress = Prefs.BaratheonCampaignProgress.Get().Get();
			int greyjoyProgress = Prefs.GreyjoyCampaignProgress.Get().Get();
			if (lannisterProgress == 3 &&
				tyrellProgress == 2 &&
				baratheonProgress == 3 &&
				greyjoyProgress == 2) {
				CommandUtil.Execute(new SendAchievementCompleteCommand(IronAchievements.CampaignComplete));
			}
		}

		/// <summary>
		/// Builds a two-button prompt whose callbacks do nothing, shows it at application scope,
		/// and returns it so the caller can poll Resolved and read Result.
		/// </summary>
		private GenericPrompt showChallengesTeaser() {
			var interestedButton = new PromptButton("generic.no", () => {});
			var viewMoreButton = new PromptButton("generic.yes", () => {});
			var data = new GenericPromptData("prompts.challenges.teaser", new[] {interestedButton, viewMoreButton});
			var prompt =  new GenericPrompt(new solnerex.core.data.composition.DataComposition(data), "GenericPrompt");
			CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Application, prompt));
			return prompt;
		}

		public override bool Blocking => true;
		
	}
}
