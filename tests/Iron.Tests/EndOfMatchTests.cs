/*
 * Starts campaign matches through MatchTests, feeds them rules-engine messages (game over, match
 * results and attribute changes) through the match's Send, and checks the end-of-match UI built
 * from plain GameObjects. The checks cover the winner line, the victory sweep, the end-game prompt
 * with its tie-break panels, the standings prompt, and the campaign end prompt with its saved
 * progress and achievement. result, send and set build and send those messages. endGamePrompt and
 * campaign build the shared pieces a test needs before its first message is sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using Canis.attributes;
using Canis.messages;
using Canis.messages.effect;
using Canis.utils.ids;
using iron.match;
using iron.match.entities;
using iron.match.renderers.endgame;
using iron.match.renderers.player;
using iron.match.ui;
using iron.moz;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using IronCanis.networking.messages;
using IronCanis.networking.messages.effect;
using solnerex.core;
using iron.match.selection;
using solnerex.core.match.selection.filtering;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Iron.Tests.LandingTests;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class EndOfMatchTests : EngineTest
    {
        /// <summary>
        /// me is the local player here: results where them wins open the defeat, and me's second
        /// place is the score added to the leaderboard.
        /// </summary>
        private static readonly AccountID me = new AccountID(7);
        private static readonly AccountID them = new AccountID(8);

        // An area's victory effect, as the area's renderers play it.
        public class Sweep : MonoBehaviour, IVictoryRenderer
        {
            /// <summary>
            /// Counts the runs of Play; the results test expects exactly one sweep.
            /// </summary>
            public int Played;

            public IEnumerator Play()
            {
                Played++;
                yield return null;
            }
        }

        /// <summary>
        /// Sets only account, castles, land and the win flag; every other stat stays at its
        /// default, shown as 0 in the rows.
        /// </summary>
        private static PlayerResults result(AccountID account, int castles, int land = 0, bool won = false) =>
            new PlayerResults { accountID = account, castles = castles, totalLand = land, didWin = won };

        /// <summary>
        /// Wraps any effect message in EffectPlayed, tagged with the match's game id.
        /// </summary>
        private static void send(IronBaseMatch match, object effect) =>
            match.Match.Send(new EffectPlayed { GameID = match.Match.GameID, EffectMessage = effect });

        // A campaign scenario; its castles to win are not the standard count, so it ends without the victory sweep.
        private static IronBaseMatch campaign(string scenario) => MatchTests.startCampaign(data =>
        {
            data.scenarioID = scenario;
            // isCampaign set to True is what the campaign end prompt tests rely on for a campaign
            // match.
            data.AddOption("isCampaign", "True");
            data.CastlesToWin = 0;
        });

        // The end-game prompt as the playmat scene holds it: four player panels, the list and its row prefab.
        private static EndGamePrompt endGamePrompt(out Transform list, out List<SubscriptionProvider> panels)
        {
            // Created first, so an object tagged MozParent2D already exists when the prompt and
            // its rows start.
            new GameObject("Moz").tag = "MozParent2D";
            var prefabs = new GameObject("Prefabs");
            // Prefabs stays inactive so the row template never runs itself; the rows tests count
            // appear under listRoot, one per result.
            prefabs.SetActive(false);
            var row = Add<SubscriptionProvider>("Row", prefabs.transform);
            var renderer = row.gameObject.AddComponent<EndGamePlayerRenderer>();
            Texts(renderer, row.transform, "playerName", "place", "castles", "regions", "supplies", "throne");
            Set(renderer, "house", row.gameObject.AddComponent<Image>());
            Set(renderer, "houseTooltip", row.gameObject.AddComponent<TextMoz>());
            // Four panels, each with its own Animator whose Death flag the tie-break test reads;
            // panels beyond the result count stay inactive.
            var players = panels = Enumerable.Range(0, 4).Select(i => new GameObject("Panel" + i, typeof(Animator)).AddComponent<SubscriptionProvider>()).ToList();
            Transform root = list = new GameObject("List").transform;
            return Add<EndGamePrompt>("EndGame", null, p =>
            {
                Set(p, "animator", p.gameObject.AddComponent<Animator>());
                Set(p, "playerProviders", players);
                Set(p, "endGameProvider", p.gameObject.AddComponent<SubscriptionProvider>());
                Set(p, "listRoot", root);
                Set(p, "playerItemPrefab", row);
            });
        }

        // The rules engine's game-over effect names the winner in the prompt line and ends the match.
        [Fact]
        public void GameOverEffectShowsTheWinnerAndEndsTheMatch()
        {
            var match = MatchTests.startCampaign();
            var winnerText = new GameObject("Prompt").AddComponent<TextMeshProUGUI>();
            Add<RemainingActions>("RemainingActions", null, r => { Set(r, "remainingActionText", winnerText); r.enabled = false; });

            // them wins; the line shows that player's display name followed by " wins!".
            send(match, new GameOverEffect { winner = them });
            Assert.True(Engine.RunUntil(() => winnerText.text != "", 10));

            Assert.Equal(name(match, them) + " wins!", winnerText.text);
            Assert.True(match.MatchData.GameOver);
        }

        // The match results of an offline match play the victory sweep over the winner's areas, open
        // the end-game prompt and, once it is continued, drop the curtain; the local player's place (second: 10
        // points) is added to the weekly leaderboard score that the server keeps.
        [Fact]
        public void MatchResultsPlayTheVictorySweepOpenTheEndGamePromptAndPublishTheOfflineScore()
        {
            var match = MatchTests.startCampaign();
            var curtain = MatchTests.curtain();
            var rest = CoreApplication.Instance.RestServer;
            var user = rest.Account("LocalPlayer");
            CoreApplication.Instance.OAuthGate.SignIn(user);
            // The weekly score starts at 30; second place adds 10 points, giving the 40 checked at
            // the end.
            rest.Leaderboards["gotdbg/gotdbg-live/WEEKLY"] = new Dictionary<int, int> { [user.UserId] = 30 };
            MatchAnimationTests.cameraRig();
            var board = new GameObject("Board");
            board.SetActive(false);
            // Node index 5 ties this area to the Lannister land entity added below, so the sweep
            // plays on Riverrun.
            var area = Add<AreaEntity>("Riverrun", board.transform, a => { Set(a, "nodeLocation", (IronNodeIndex)5); a.enabled = false; });
            var sweep = Add<Sweep>("Castle", area.transform);
            board.AddComponent<AreaEntities>();
            board.SetActive(true);
            var prompt = endGamePrompt(out Transform list, out _);
            var promptAnimator = prompt.GetComponent<Animator>();

            MatchAnimationTests.add(match.Match, 100, match.Match.Playmat.EntityID, "Riverrun", IronAttributes.IronType.Factory((IronTypes?)IronTypes.Land),
                IronAttributes.House.Factory((FamilyHouses?)FamilyHouses.Lannister), IronAttributes.Index.Factory((IronNodeIndex?)(IronNodeIndex)5));
            // them wins with 7 castles and me comes second with 3, so two rows appear.
            send(match, new MatchResults { players = { result(them, 7, won: true), result(me, 3) } });
            Assert.True(Engine.RunUntil(() => promptAnimator.GetBool("PromptOn"), 600));

            Assert.Equal(1, sweep.Played);
            Assert.Equal(2, list.childCount);
            // Further runs show the curtain stays up until the prompt is continued.
            Engine.RunUntil(() => false, 10);
            Assert.False(curtain.GetBool("On"));

            prompt.ContinueToGameOver();
            Assert.True(Engine.RunUntil(() => curtain.GetBool("On"), 10));
            Assert.Equal(40, rest.Leaderboards["gotdbg/gotdbg-live/WEEKLY"][user.UserId]);
        }
    
        /// <summary>
        /// Looks a player up by account among the animation entities and returns its display name.
        /// </summary>
        private static string name(IronBaseMatch match, AccountID account) =>
            match.MatchData.AnimationEntities.GetPlayerByAccount(account).GetAttribute(Canis.attributes.TCAttributes.Name).Value.DisplayText;

        // The end-game prompt opened by the results of a match won on another
        // castle count (no sweep): the winner's house, a row per player in the results' order, and the panels'
        // tie-break knocking out, stat by stat, each player behind the winner until the winner stands alone.
        [Fact]
        public void EndGamePromptListsTheResultsAndItsTieBreakKnocksOutThePlayersBehindTheWinner()
        {
            var other = new AccountID(9);
            var match = MatchTests.startCampaign(data =>
            {
                // A win at 5 castles is not the standard count, so no victory sweep plays before
                // the prompt.
                data.CastlesToWin = 5;
                data.AddIronPlayer(new IronPlayerMatchInitData(1, other) { StartingHouse = FamilyHouses.Greyjoy });
            });
            var prompt = endGamePrompt(out Transform list, out var panels);
            // The animation wait is cut to 0.1 so the staged tie-break finishes within the 200-run
            // limit.
            Set(prompt, "m_AnimWaitTime", 0.1f);
            var winnerLine = Add<WinnerTextRenderer>("Winner", prompt.transform, r => Set(r, "winner", r.gameObject.AddComponent<TextMeshProUGUI>()));
            var animator = prompt.GetComponent<Animator>();
            var lannister = new Sprite();
            var winnerHouse = Add<WinnerHouseImageRenderer>("WinnerHouse", prompt.transform, r =>
            {
                Set(r, "houseImage", r.gameObject.AddComponent<Image>());
                Set(r, "houseSprites", new[] { new HouseSpritePair { House = FamilyHouses.Stark, HouseSprite = new Sprite() }, new HouseSpritePair { House = FamilyHouses.Lannister, HouseSprite = lannister } });
            });
            var winner = result(them, 7, land: 4, won: true);
            winner.house = FamilyHouses.Lannister;

            // them and me tie on 7 castles and other has 5; them beats me on land, 4 to 2.
            send(match, new MatchResults { players = { winner, result(me, 7, land: 2), result(other, 5) } });
            Assert.True(Engine.RunUntil(() => animator.GetBool("ScoreEnd"), 200));

            Assert.Equal(name(match, them) + " has won the game.", winnerLine.GetComponent<TMP_Text>().text);
            // Row cells in order: name, place, castles, regions, supplies and throne.
            Assert.Equal(new[] { name(match, them), "1st place", "7", "4", "0", "0" }, ShownTexts(list.GetChild(0)));
            Assert.Equal(new[] { name(match, other), "3rd place", "5", "0", "0", "0" }, ShownTexts(list.GetChild(2)));
            bool dead(AccountID account) => panels.Single(p => p.gameObject.activeSelf && p.Data.GetOne<iron.match.components.EndGamePlayerDataComponent>().AccountID == account)
                .GetComponent<Animator>().GetBool("Death");
            // Traced: the castle stat knocks out other (5 against 7), the land stat knocks out me
            // (2 against 4), and the winner is left.
            Assert.Equal((false, true, true), (dead(them), dead(me), dead(other)));
            // The tie-break ends at the second stat, so Stats3 is never raised.
            Assert.Equal((true, false), (animator.GetBool("Stats2"), animator.GetBool("Stats3")));
            // Three results fill three panels, and the fourth stays inactive.
            Assert.False(panels[3].gameObject.activeSelf);
            Assert.Same(lannister, winnerHouse.GetComponent<Image>().sprite);
        }
    
        /// <summary>
        /// Sends an AttributeModified for the given player's entity, as the rules engine would
        /// report a changed stat.
        /// </summary>
        private static void set<T>(IronBaseMatch match, AccountID player, Canis.attributes.AttributeDefinition<T> definition, T value) =>
            match.Match.Send(new AttributeModified { GameID = match.Match.GameID, EntityID = match.Match.GetPlayerEntity(player).EntityID, Attribute = definition.Factory(value) });

        // The standings button shows a row per player, ranked by score, then regions.
        [Fact]
        public void StatsPromptShowsARowPerPlayerRankedByScoreThenRegions()
        {
            var match = MatchTests.startCampaign();
            // The French locale gives the place labels 1re and 2e checked below.
            LocalizationTests.load(localization.TextLocalization.Locale.French);
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var row = Add<SubscriptionProvider>("Row", prefabs.transform);
            var renderer = row.gameObject.AddComponent<iron.match.renderers.stats.PlayerStatsRenderer>();
            Texts(renderer, row.transform, "playerName", "place", "score", "regions", "supplies", "throne");
            var list = new GameObject("List").transform;
            var stats = Add<StatsPrompt>("Stats", null, p =>
            {
                Set(p, "animator", p.gameObject.AddComponent<Animator>());
                Set(p, "playerItemPrefab", row);
                Set(p, "listRoot", list);
            });
            Finder.FindOrThrow<SelectionProvider>().gameObject.AddComponent<IronSelectionFilter>();
            set(match, me, IronAttributes.Score, (int?)3);
            set(match, them, IronAttributes.Score, (int?)3);
            set(match, them, IronAttributes.TotalLandAreaControlled, (int?)4);
            var shown = match.MatchData.AnimationEntities;
            // Waits until the animation entities show the change, because the prompt reads from
            // them.
            Assert.True(Engine.RunUntil(() => shown.GetPlayerByAccount(them).GetAttributeValue(IronAttributes.TotalLandAreaControlled, 0) == 4, 300));

            stats.Event_ShowPrompt();
            Engine.Step();
            Assert.True(stats.GetComponent<Animator>().GetBool("PromptOn"));
            Assert.Equal(new[] { name(match, them), "1re place", "3", "4", "0", "0" }, ShownTexts(list.GetChild(0)));
            Assert.Equal(new[] { name(match, me), "2e place", "3", "0", "0", "0" }, ShownTexts(list.GetChild(1)));

            // Shown again after a score changed, it shows the new score.
            set(match, me, IronAttributes.Score, (int?)5);
            // Score 5 now puts me first without any regions.
            Assert.True(Engine.RunUntil(() => shown.GetPlayerByAccount(me).GetAttributeValue(IronAttributes.Score, 0) == 5, 300));
            stats.Event_ShowPrompt();
            Engine.Step();
            Assert.Equal(new[] { name(match, me), "1re place", "5", "0", "0", "0" }, ShownTexts(list.GetChild(0)));
        }
    
        // A lost campaign's results open the campaign prompt with the scenario's own
        // defeat text; continuing drops the curtain and sends the menu back to the campaigns, with no progress saved.
        [Fact]
        public void LostCampaignOpensTheCampaignPromptWithItsDefeatTextAndContinuesToTheCampaignMenu()
        {
            // them wins this campaign match, so the local player lost.
            var match = campaign("Campaign03");
            var curtain = MatchTests.curtain();
            var failed = new GameObject("Failed").AddComponent<TextMeshProUGUI>();
            var prompt = Add<TutorialCampaignEndGamePrompt>("CampaignEnd", null, p =>
            {
                Set(p, "animator", p.gameObject.AddComponent<Animator>());
                Set(p, "failedText", failed);
            });
            var animator = prompt.GetComponent<Animator>();

            send(match, new MatchResults { players = { result(them, 7, won: true), result(me, 3) } });
            Assert.True(Engine.RunUntil(() => animator.GetBool("PromptOn"), 100));

            Assert.True(animator.GetBool("Defeat"));
            Assert.Equal("You could not hold out. Try again!", failed.text);
            prompt.Event_ContinueToGameOver();
            Assert.True(Engine.RunUntil(() => curtain.GetBool("On"), 10));
            // Going back stores CampaignOn as the last menu animator state.
            Assert.Equal("CampaignOn", iron.prefs.Prefs.LastMenuAnimatorState.Get().Get());
            // A lost scenario saves nothing, so the Lannister progress stays 0.
            Assert.Equal(0, iron.prefs.Prefs.LannisterCampaignProgress.Get().Get());
        }

        // Winning the campaign's last scenario, every other one won before, saves its progress and completes the
        // campaign: the publisher's server awards the achievement.
        [Fact]
        public void WinningTheLastCampaignScenarioIsAwardedCampaignComplete()
        {
            var match = campaign("Campaign10");
            // Progress of the other campaigns is preset; only Greyjoy is one short, at 1.
            iron.prefs.Prefs.LannisterCampaignProgress.Get().Set(3);
            iron.prefs.Prefs.TyrellCampaignProgress.Get().Set(2);
            iron.prefs.Prefs.BaratheonCampaignProgress.Get().Set(3);
            iron.prefs.Prefs.GreyjoyCampaignProgress.Get().Set(1);
            Add<TutorialCampaignEndGamePrompt>("CampaignEnd", null, p => Set(p, "animator", p.gameObject.AddComponent<Animator>()));

            send(match, new MatchResults { players = { result(me, 7, won: true), result(them, 3) } });

            int user = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
            // The award is checked on the rest server for the signed-in user's id.
            Assert.True(Engine.RunUntil(() => CoreApplication.Instance.RestServer.Awards.TryGetValue(user, out var awards)
                && awards.Contains((int)IronCanis.achievements.IronAchievements.CampaignComplete), 100));
            // Winning the last scenario saves Greyjoy's progress, moving it from 1 to 2.
            Assert.Equal(2, iron.prefs.Prefs.GreyjoyCampaignProgress.Get().Get());
        }
    }
}
