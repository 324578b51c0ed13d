/*
 * Picks a combat icon for the subscribed entity from its sword and fortification counts, and
 * treats missing values as 0. If a configured entry matches both counts exactly, the image shows
 * that sprite. Otherwise the image is hidden and the description text is shown instead.
 */
using IronCanis.data;
using IronCanis.data.attributes;
using solnerex.core.data;
using solnerex.core.match;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.remderers.cards {
    public class HouseCombatIconsRenderer : VersionedSubscriber<EntityComponent> {
        [SerializeField]
        private CombatIconSprite[] combatIconSprites;

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private TMP_Text descriptionText;

        protected override void dirtyUpdate() {
            var sword = model.GetAttribute(IronAttributes.Swords).Value ?? 0;
            var fort = model.GetAttribute(IronAttributes.Fortifications).Value ?? 0;

            var hasIcon = false;
            // The first matching entry wins, so a duplicate pair later in the array is never used.
            foreach (var combatIconSprite in combatIconSprites) {
                if (combatIconSprite.swords == sword && combatIconSprite.fortifications == fort) {
                    iconImage.sprite = combatIconSprite.iconSprite;
                    hasIcon = true;
                    break;
                }
            }

            iconImage.gameObject.SetActive(hasIcon);
            descriptionText.gameObject.SetActive(!hasIcon);
        }

        /// <summary>
        /// Inspector-set mapping from one swords/fortifications pair to a sprite.
        /// </summary>
        [System.Serializable]
        private class CombatIconSprite {
            public int swords;
            public int fortifications;
            public Sprite iconSprite;
        }
    }
}
