/*
 * Chooses at most one intro scenario prefab for a new match and instantiates it under the volatile
 * match object, exposing it as Scenario. The checks run in a fixed order: vassals, then three
 * players, then each expansion. The first intro not yet seen is loaded, its seen preference is set
 * so it is not shown again, and PlayingIntroSequence is set. No later check runs after that. If
 * every relevant intro has been seen, Scenario stays null.
 */
using System.Collections;
using solnerex.core.commands;
using solnerex.core.loader;
using solnerex.core.settings.playerPrefs.definitions;
using iron.prefs;
using IronCanis.match;
using UnityEngine;

namespace iron.match.commands
{
    public class LoadMatchScenarioCommand : Command
    {
        private const string VassalsScenario = "Scenarios/P_modules_Vassals";
        private const string ThreePlayerScenario = "Scenarios/P_match_3_Player";
        private const string DanceWithDragonsScenario = "Scenarios/P_expansion_ADanceWithDragons";
        private const string FeastForCrowsScenario = "Scenarios/P_expansion_AFeastForCrows";

        private readonly IronMatchInitData matchInitData;
        private readonly Transform volatileMatchObject;
        public GameObject Scenario { get; private set; }
        
        public LoadMatchScenarioCommand(IronMatchInitData matchInitData, Transform volatileMatchObject) {
            this.matchInitData = matchInitData;
            this.volatileMatchObject = volatileMatchObject;
        }

        protected override IEnumerator execute() {
            // A match with any vassal player shows the vassals intro the first time. Once it has
            // been seen, the three-player check still runs.
            if (matchInitData.ironPlayers.Exists(player => player.IsVassal)) {
                var seenVassalsIntroPref = Prefs.SeenVassalsIntro.Get();
                if (!seenVassalsIntroPref.Get()) {
                    Scenario = Loader.LoadAndInstantiate<GameObject>(VassalsScenario, volatileMatchObject);
                    seenVassalsIntroPref.Set(true);
                    Prefs.PlayingIntroSequence.Set(true);
                    yield break;
                }
            }

            // For example, an unseen three-player match without vassals loads this scenario even
            // when an expansion is enabled. That expansion's intro stays unseen and is deferred to
            // a later match.
            if (matchInitData.ironPlayers.Count == 3 && !Prefs.SeenThreePlayerIntro.Get()) {
                Scenario = Loader.LoadAndInstantiate<GameObject>(ThreePlayerScenario, volatileMatchObject);
                Prefs.SeenThreePlayerIntro.Set(true);
                Prefs.PlayingIntroSequence.Set(true);
                yield break;
            }

            if (matchInitData.DanceWithDragons) {
                var seenDanceWithDragonsIntroPref = Prefs.SeenDanceWithDragonsIntro.Get();
                if (!seenDanceWithDragonsIntroPref.Get()) {
                    Scenario = Loader.LoadAndInstantiate<GameObject>(DanceWithDragonsScenario, volatileMatchObject);
                    seenDanceWithDragonsIntroPref.Set(true);
                    Prefs.PlayingIntroSequence.Set(true);
                    yield break;
                }
            }

            // This is the last check, so no early exit is needed. If it does not apply, the
            // command ends with Scenario still null.
            if (matchInitData.FeastForCrows) {
                var seenFeastForCrowsIntroPref = Prefs.SeenFeastForCrowsIntro.Get();
                if (!seenFeastForCrowsIntroPref.Get()) {
                    Scenario = Loader.LoadAndInstantiate<GameObject>(FeastForCrowsScenario, volatileMatchObject);
                    seenFeastForCrowsIntroPref.Set(true);
                    Prefs.PlayingIntroSequence.Set(true);
                }
            }
        }
    }
}
