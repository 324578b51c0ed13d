/*
 * Sets which context menu buttons a player slot shows. Each AI difficulty button is hidden when it
 * matches the slot's current level, so the menu only offers changes. The vassal and player buttons
 * follow the slot's type, the match's expansion setting and its friend-game flag.
 */
using solnerex.core;
using gamelib.ui;
using iron.match.components;
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class ContextMenuButtonRenderer : VersionedSubscriber<PlayerSlotData>
    {
        [SerializeField]
        private GameObject vassalButton;
        
        [SerializeField]
        private GameObject easyAIButton;

        [SerializeField]
        private GameObject mediumAIButton;

        [SerializeField]
        private GameObject hardAIButton;

        [SerializeField]
        private GameObject playerButton;

        protected override void dirtyUpdate()
        {
            // Match-wide settings are read from the slot's data; until they are present nothing is
            // updated.
            CreateMatchDataComponent createMatchData = model.TryGetOne<CreateMatchDataComponent>();

            if (createMatchData == null)
            {
                return;
            }
            
            // Vassal is offered only for a slot whose AI level is not 0 and only when no
            // expansions are on.
            vassalButton.SetActive(model.AILevel != 0 && createMatchData.NoExpansions);
            easyAIButton.SetActive(model.AILevel != 1);
            mediumAIButton.SetActive(model.AILevel != 2);
            hardAIButton.SetActive(model.AILevel != 3);

            if (playerButton != null)
            {
                // Turning a slot into a human player is offered only outside friend games, for an
                // empty or AI slot.
                bool show = !this.model.IsFriendGame && (this.model.Empty || this.model.IsAI);
                playerButton.SetActive(show);
            }
        }
    }
}
