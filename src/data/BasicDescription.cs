/*
 * Holds a description string that can be replaced at runtime, and SetDescription marks the
 * component dirty after each change.
 */
using Canis.attributes;
using Canis.localization;
using solnerex.core.data.composition;
using iron.component;

namespace iron.data {
    public class BasicDescription : DescriptionLookup {
        /// <summary>
        /// Returned as is, so a null given here gives a null Description.
        /// </summary>
        private string descriptionString;

        public BasicDescription(string desc) {
            descriptionString = desc;
        }

        protected override string description() {
            return descriptionString;
        }

        public void SetDescription(string description) {
            descriptionString = description;

            markDirty();
        }
    }
}
