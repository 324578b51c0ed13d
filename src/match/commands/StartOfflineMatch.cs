/*
 * Builds and starts an offline match. It first replaces any persistence object from an earlier
 * match with a fresh one that survives scene loads. It then instantiates the offline match prefab
 * and the scenario under that object, and lets LoadMatchScenarioCommand run and possibly replace
 * the scenario. Next it initializes the match with the local player alone. If the match reports
 * itself initialized within ten seconds, it yields a PlayMatchCommand and shows a save spinner on
 * each game save while that runs.
 */
using System.Collections;
using Canis.utils.ids;
using cutscenes;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.loader;
using IronCanis.match;
using IronCanis.networking.messages.effect;
using iron.match.offline;
using iron.match.sequences;
using iron.match.util;
using UnityEngine;
using Object = UnityEngine.Object;

namespace iron.match.commands
{

    public class StartOfflineMatch : Command
    {

        private readonly IronMatchInitData matchInitData;
        private readonly AccountID localPlayerId;

        private IronBaseMatch ironMatch;

        private const float MatchInitializationTimeout = 10f;

        public StartOfflineMatch(IronMatchInitData matchInitData, AccountID localPlayerId)
        {
            this.matchInitData = matchInitData;
            this.localPlayerId = localPlayerId;
        }

        protected override IEnumerator execute()
        {
            // Check for any persistence objects from the last match and delete them.
            MatchPersistenceObject existingMatchObject;
            if (Finder.TryFind(out existingMatchObject))
            {
                Object.Destroy(existingMatchObject.gameObject);
                
                // wait for object to be destroyed so that when we create the new one it will find it
                yield return null;
            }
            
            // Kept across scene loads through DontDestroyOnLoad, so everything parented under it
            // survives scene changes.
            GameObject volatileMatchObject = Object.Instantiate(new GameObject("PersistDuringMatch"));
            volatileMatchObject.tag = "FastFind";
            volatileMatchObject.AddComponent<MatchPersistenceObject>();
            Object.DontDestroyOnLoad(volatileMatchObject);

            // Set up the match object
            var matchResource = Resources.Load<IronOfflineMatch>("Match/IronOfflineMatch");
            ironMatch = Object.Instantiate(matchResource, volatileMatchObject.transform);

            // Set up the scenario
            var scenarioResourcePath = "Scenarios/P_campaign_" + matchInitData.scenarioID;
            // Reconnecting into Tutorial02 loads a separate scenario resource:
            // Scenarios/P_campaign_Tutorial02Reload.
            if (matchInitData.scenarioID == "Tutorial02" && matchInitData.IsReconnect)
            {
                scenarioResourcePath += "Reload";
            }

            var scenario = Loader.LoadAndInstantiate<GameObject>(scenarioResourcePath, volatileMatchObject.transform);

            var loadMatchScenario = new LoadMatchScenarioCommand(matchInitData, volatileMatchObject.transform);
            while (loadMatchScenario.MoveNext())
            {
                yield return loadMatchScenario.Current;
            }

            // A scenario produced by the load command takes precedence over the one loaded from
            // resources above.
            if (loadMatchScenario.Scenario != null)
            {
                scenario = loadMatchScenario.Scenario;
            }

            // Set before InitMatch so that the init data names the local player as creator.
            matchInitData.CreatedBy = localPlayerId._ID;

            // Init the match
            ironMatch.InitMatch(matchInitData, new[] { localPlayerId }, scenario == null ? null : scenario.GetComponentInChildren<ScenarioActionGroupBase>());

            // Subscribed only while the match plays; it is removed after the play command.
            ironMatch.Match.OnGameSave += showSaveSpinner;

            // Wait for the match to be initialized.  Give up if it takes too long.
            float timeoutCounter = 0;
            // If initialization takes longer than MatchInitializationTimeout (10 seconds of frame
            // time), the command ends without playing the match.
            while (!ironMatch.Initialized())
            {
                timeoutCounter += Time.deltaTime;
                if (timeoutCounter > MatchInitializationTimeout)
                {
                    yield break;
                }
                yield return null;
            }

            yield return new PlayMatchCommand(ironMatch, volatileMatchObject);

            ironMatch.Match.OnGameSave -= showSaveSpinner;
        }

        /// <summary>
        /// Plays the save spinner effect, using the same name for the effect and its anchor.
        /// </summary>
        private void showSaveSpinner()
        {
            var spinnerMsg = new IronPlayFXEffect();
            spinnerMsg.FX = "SaveSpinner";
            spinnerMsg.Anchor = "SaveSpinner";

            CommandUtil.Execute(new IronPlayFXEffectCommand(spinnerMsg, 2));
        }
    }

}
