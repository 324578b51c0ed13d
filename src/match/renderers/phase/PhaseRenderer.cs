/*
 * Updates the phase stinger. dirtyUpdate localizes the label for the current phase and sets one
 * animator bool per phase. Two Event_ methods copy the stinger text to the main label and ask
 * ActionSubPhaseRenderer for the matching icon set.
 */
using TMPro;
using UnityEngine;
using solnerex.core.match;
using IronCanis.data.attributes;
using Canis.utils.localization;

namespace iron.match.renderers.phase
{
    /**
     * This class handles updating the main Phase Stinger label.
     */
    public class PhaseRenderer : VersionedSubscriber<EntityComponent>
    {
        [SerializeField] private string[] phaseLocKeys = null;
        [SerializeField] private TMP_Text tmpText = null;
        [SerializeField] private TMP_Text stingerText = null;
        [SerializeField] private Animator phaseAnimator = null;
        [SerializeField] private ActionSubPhaseRenderer subPhaseRenderer = null;
        
        private readonly int WesterosPhaseHash = Animator.StringToHash("WesterosPhase");
        private readonly int PlanningPhaseHash = Animator.StringToHash("PlanningPhase");
        private readonly int ActionPhaseHash = Animator.StringToHash("ActionPhase");

        private Canis.attributes.IAttribute<int?> phaseAttribute;

        protected override void modelChanged()
        {
            phaseAttribute = model.GetAttribute(IronAttributes.Phase);
        }

        protected override void dirtyUpdate()
        {
            // The phase value indexes phaseLocKeys directly, so entries follow the Westeros,
            // Planning, Action order, and a null phase falls back to entry 0.
            var labelText = phaseLocKeys[phaseAttribute.Value ?? 0];
            stingerText.text = L.LT(labelText);
            // At most one bool is true, and a null phase clears all three while the label still
            // shows entry 0.
            phaseAnimator.SetBool(WesterosPhaseHash, phaseAttribute.Value == 0);
            phaseAnimator.SetBool(PlanningPhaseHash, phaseAttribute.Value == 1);
            phaseAnimator.SetBool(ActionPhaseHash, phaseAttribute.Value == 2);
        }
        
        public void Event_UpdatePhaseText()
        {
            tmpText.text = stingerText.text;
        }

        public void Event_SetSubPhaseIcons(int phase)
        {
            // 0, 1 and 2 select the Westeros, Planning and Action icons; any other number is
            // ignored.
            switch(phase)
            {
                case 0: subPhaseRenderer.SetWesterosSubPhaseIcons();
                    break;
                case 1: subPhaseRenderer.SetPlanningSubPhaseIcons();
                    break;
                case 2: subPhaseRenderer.SetActionSubPhaseIcons();
                    break;
                default:
                    break;
            }
        }

        protected override ulong version => phaseAttribute.Version;
    }
}
