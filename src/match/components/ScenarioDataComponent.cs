/*
 * Exposes a scenario's special rules, their title, the win-condition description, the objectives
 * and which of them are completed, all read from an attribute set. Each attribute is looked up
 * once in the constructor and read live. Version sums the base version with all five attributes'
 * versions, so a change in any of them is seen. ShouldDisplay tells whether there is anything to
 * show.
 */
using System.Collections.Generic;
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core.data.composition;
using IronCanis.data.attributes;
using IronCanis.scenario;

namespace iron.match.components
{
    public class ScenarioDataComponent : VersionedDataComponent
    {
        private readonly ReadOnlyAttribute<List<LocalizableText>> winConditionDescriptionAttr;
        private readonly ReadOnlyAttribute<Objective[]> allObjectivesAttr;
        private readonly ReadOnlyAttribute<int[]> completedObjectivesAttr;
        private readonly ReadOnlyAttribute<List<LocalizableText>> specialRulesAttr;
        private readonly ReadOnlyAttribute<List<LocalizableText>> specialRulesTitleAttr;

        public ScenarioDataComponent(ReadOnlyAttributes attributes)
        {
            specialRulesTitleAttr = attributes.GetAttribute<List<LocalizableText>>(IronAttributes.SpecialRulesTitle);
            specialRulesAttr = attributes.GetAttribute<List<LocalizableText>>(IronAttributes.SpecialRules);
            allObjectivesAttr = attributes.GetAttribute<Objective[]>(IronAttributes.Objectives);
            completedObjectivesAttr = attributes.GetAttribute<int[]>(IronAttributes.CompletedObjectives);
            winConditionDescriptionAttr = attributes.GetAttribute<List<LocalizableText>>(IronAttributes.WinConditionDescription);
        }

        /// <summary>
        /// These three return the attribute value as it is, which may be null.
        /// </summary>
        public List<LocalizableText> SpecialRulesTitle => specialRulesTitleAttr.Value;
        public List<LocalizableText> SpecialRules => specialRulesAttr.Value;
        public List<LocalizableText> WinConditionDescription => winConditionDescriptionAttr.Value;
        /// <summary>
        /// A null objectives value becomes a new empty array on each read.
        /// </summary>
        public Objective[] AllObjectives => allObjectivesAttr.Value ?? new Objective[0];


        /// <summary>
        /// Matches objective.id against the completed ids. When the completed attribute is null,
        /// the ?. makes i &lt; null false, so the loop doesn't run and the result is false.
        /// </summary>
        public bool IsObjectiveCompleted(Objective objective)
        {
            for (int i = 0; i < completedObjectivesAttr.Value?.Length; i++)
            {
                if (completedObjectivesAttr.Value[i] == objective.id)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ShouldDisplay()
        {
            // True when the special rules or the win-condition text is non-null, even if the list
            // is empty, or when there is at least one objective. The title and the completed list
            // play no part.
            return specialRulesAttr.Value != null || allObjectivesAttr.Value?.Length > 0 || winConditionDescriptionAttr.Value != null;
        }

        public override ulong Version
        {
            get
            {
                return base.Version + 
                       specialRulesTitleAttr.Version +
                       specialRulesAttr.Version +
                       allObjectivesAttr.Version +
                       completedObjectivesAttr.Version +
                       winConditionDescriptionAttr.Version;
            }
        }
    }
}
