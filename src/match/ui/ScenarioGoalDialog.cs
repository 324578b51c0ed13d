/*
 * Rebuilds the scenario goal list each time the subscribed scenario data changes. When the model
 * says it should not display, the panel is only hidden through the animator. Otherwise the panel
 * is shown, the old rows are destroyed, and one renderer is created for each objective, each
 * win-condition line and each special rule. Before the old rows are destroyed, their progress
 * values are saved by objective id and then restored onto the matching new rows, so a rebuild
 * keeps each objective's progress.
 */
using System.Collections.Generic;
using iron.match.components;
using iron.match.renderers;
using UnityEngine;

namespace iron.match.ui {
    public class ScenarioGoalDialog : VersionedSubscriber<ScenarioDataComponent> {
        [SerializeField] private Animator anim;
        [SerializeField] private RectTransform listRoot;

        [SerializeField] private ScenarioGoalRenderer rendererPrefab;

        /// <summary>
        /// Hash of the animator bool "On", which drives the panel's visibility.
        /// </summary>
        private int VISIBLE_HASH = Animator.StringToHash("On");

        /// <summary>
        /// Keyed by objective id. It is cleared and refilled from the previous rows on every
        /// rebuild that follows an earlier one.
        /// </summary>
        private Dictionary<int, int> objectiveProgress = new Dictionary<int, int>();
        /// <summary>
        /// False until the first full rebuild. Its negation is passed to the win-condition and
        /// special-rule Configure calls, so only the first rebuild passes true.
        /// </summary>
        private bool goalsShown;

        private ScenarioGoalRenderer[] goals;

        protected override void dirtyUpdate() {
            if (!model.ShouldDisplay()) {
                anim.SetBool(VISIBLE_HASH, false);
                return;
            }

            anim.SetBool(VISIBLE_HASH, true);

            if (goals != null) {
                objectiveProgress.Clear();
                for (var i = 0; i < goals.Length; i++) {
                    objectiveProgress[goals[i].ObjectiveId] = goals[i].Progress;
                }
            }

            GameObjectUtil.DestroyAllChildren(listRoot);

            // Row count example: 3 objectives, 2 win-condition lines and null special rules give 5
            // rows. Objectives take the first slots, win conditions the next ones, and special
            // rules the last ones.
            goals = new ScenarioGoalRenderer[model.AllObjectives.Length + (model.WinConditionDescription != null ? model.WinConditionDescription.Count : 0) + (model.SpecialRules != null ? model.SpecialRules.Count : 0)];

            for (var i = 0; i < goals.Length; i++) {
                goals[i] = GameObjectUtil.InstantiateAndZero(rendererPrefab, listRoot);
            }

            for (var i = 0; i < model.AllObjectives.Length; ++i) {
                var goal = goals[i];
                var objective = model.AllObjectives[i];
                // Progress is restored before Configure is called, and only for ids that had a row
                // in the previous build.
                if (objectiveProgress.ContainsKey(objective.id)) {
                    goal.Progress = objectiveProgress[objective.id];
                }
                goal.Configure(model.IsObjectiveCompleted(objective), objective);
                goals[i] = goal;
            }

            if (model.WinConditionDescription != null) {
                for (var i = 0; i < model.WinConditionDescription.Count; ++i) {
                    goals[model.AllObjectives.Length + i].Configure(model.WinConditionDescription[i], null, !goalsShown);
                }
            }

            if (model.SpecialRules != null) {
                for (var i = 0; i < model.SpecialRules.Count; ++i) {
                    // Special rules are placed counting back from the end. Example: 7 rows and 2
                    // rules fill slots 5 and 6. SpecialRulesTitle is read with the same index, so
                    // it needs at least as many entries as SpecialRules.
                    goals[goals.Length - model.SpecialRules.Count + i].Configure(model.SpecialRulesTitle[i], model.SpecialRules[i], !goalsShown);
                }
            }

            goalsShown = true;
        }
    }
}
