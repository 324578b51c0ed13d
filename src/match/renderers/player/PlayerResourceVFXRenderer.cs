/*
 * Base class for resource counters that animate when the value from GetNewValue changes. Each
 * dirty update compares the new value with the last one and fires the CountUp or CountDn trigger.
 * The text is written only when the animation raises ResourceVFXEvents.OnAnimationTriggered, so
 * the number changes partway through the animation. The first value is written straight away.
 */
using System.ComponentModel;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match;
using TMPro;
using UnityEngine;

namespace iron.match.renderers.player
{
    public abstract class PlayerResourceVFXRenderer : VersionedSubscriber<EntityComponent>
    {
        private static readonly int CountUp = Animator.StringToHash("CountUp");
        private static readonly int CountDown = Animator.StringToHash("CountDn");

        [SerializeField] private ResourceVFXEvents events;
        [SerializeField] private Animator animator;
        [SerializeField] private TMP_Text text;

        protected ReadOnlyAttribute<int?> scoreAttribute;
        /// <summary>
        /// Null until the first value has been read, which marks the first read.
        /// </summary>
        private int? lastValue;

        protected abstract int GetNewValue();

        protected override void onEnable()
        {
            base.onEnable();
            events.OnAnimationTriggered += updateResourceText;
            
            // Refresh data if its been requested but not yet set (This happens if the score is updated before this component is rendered)
            if (lastValue == null || text.text == "")
            {
                dirtyUpdate();
                updateResourceText();
            }
        }

        protected override void onDisable()
        {
            base.onDisable();

            events.OnAnimationTriggered -= updateResourceText;

            // Resetting both triggers keeps a pending one from playing when the component is
            // enabled again.
            animator.ResetTrigger(CountUp);
            animator.ResetTrigger(CountDown);
        }

        protected override void dirtyUpdate()
        {
            int current = GetNewValue();
            tryShowVFX(lastValue, current, animator, text);
            lastValue = current;
        }
        
        private void tryShowVFX(int? currentValue, int newValue, Animator animator, TMP_Text resourceField)
        {
            // On the first read the value is written directly, without animation. Assigning
            // currentValue changes only the parameter; the caller sets lastValue.
            if(currentValue == null)
            {
                currentValue = newValue;
                resourceField.text = currentValue.ToString();
                return;
            }

            if (currentValue < newValue)
            {
                animator.SetTrigger(CountUp);
                return;
            }

            // Equal values fire no trigger.
            if (currentValue > newValue)
            {
                animator.SetTrigger(CountDown);
            }
        }

        private void updateResourceText()
        {
            // Skipped before any value has been read, so the text is never cleared.
            if (lastValue != null)
            {
                text.text = lastValue.Value.ToString();
            }
        }
    }
}
