/*
 * Cutscene step that shows the gesture hint for its key only on the gesturable bound to the AI
 * side of the current combat. It reads the attacker and defender from the playmat's combat info,
 * picks the attacker if it is AI or else the defender if that one is AI, and shows the first
 * gesturable whose entity equals that player.
 */
using iron.match.selection.hinting;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using solnerex.core.match.selection;
using UnityEngine;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match.entities.cards;

namespace iron.match.scenario.cutscene {
    public class CutsceneShowEnemyDetailsGesture : CutsceneShowGesturesOn {
        protected override void showGesture() {
            var hintManager = Finder.FindOrThrow<GestureHintManager>();
            var entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;
            var combatInfo = entities.Playmat.GetAttribute<CombatInfo>(IronAttributes.CombatInfo).Value;

            EntityComponent enemyPlayer = null;
            var attacker = entities.GetPlayerByAccount(combatInfo.Attacker);
            var defender = entities.GetPlayerByAccount(combatInfo.Defender);

            // If neither side is AI, enemyPlayer stays null and nothing is shown, because the
            // pattern match below only binds non-null entities.
            if (attacker.GetAttribute(Canis.attributes.TCAttributes.IsAIPlayer).Value == true) {
                enemyPlayer = attacker;
            } else if (defender.GetAttribute(Canis.attributes.TCAttributes.IsAIPlayer).Value == true) {
                enemyPlayer = defender;
            }

            var gesturables = hintManager.GetGesturablesForKey(key);
            foreach (Gesturable gesture in gesturables) {

                // The null-conditional on Data skips gesturables that have no data. The loop stops
                // after the first match.
                if (gesture.GetComponent<SubscriptionProvider>().Data?.TryGetOne<EntityComponent>() is EntityComponent entityComponent && entityComponent == enemyPlayer) {
                    hintManager.ShowGesture(gesture);
                    return;
                }
            }
        }
    }
}
