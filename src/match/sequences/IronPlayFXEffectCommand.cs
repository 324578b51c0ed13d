/*
 * Plays a visual effect described by an IronPlayFXEffect message: it finds where to place the
 * effect, spawns it, hands it data, waits, then destroys it. The location comes from the message's
 * entity, narrowed by a multi-FX anchor below that entity when there is one, or else from a named
 * anchor in the effect lookup. A spawned effect that has a SubscriptionProvider gets a data
 * composition with a clone of the message's player entity and the message text. The wait is a
 * fixed duration or one pass of the effect's animator, and Blocking follows the message until the
 * command ends.
 */
using System.Collections;
using Canis.messages.effect;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.commands;
using solnerex.core.prefabs.implementations.byflavor;
using iron.match.commands;
using iron.match.components;
using iron.match.entities;
using iron.match.extensions;
using IronCanis.networking.messages.effect;
using UnityEngine;

namespace iron.match.sequences
{
    public class IronPlayFXEffectCommand : IronMatchCommand
    {
        private readonly IronPlayFXEffect message;
        /// <summary>
        /// An optional callback run on the spawned effect after its data is set and before the
        /// wait; only the third constructor sets it.
        /// </summary>
        private readonly System.Action<GameObject> initializeEffect;

        /// <summary>
        /// Stays 0 with the first and third constructors, so those wait on the animator instead.
        /// </summary>
        private readonly float duration;
        /// <summary>
        /// Kept so GetEffectComponent can reach the effect; execute destroys it at the end but
        /// doesn't clear the field.
        /// </summary>
        private GameObject spawnedEffect;

        /// <summary>
        /// Starts true, so the command counts as blocking before execute runs; execute then takes
        /// message.ShouldBlock and sets false at the end.
        /// </summary>
        private bool blocking = true;

        public override bool Blocking => blocking;

        [MessageCommandConstructor(IsOverride = true)]
        public IronPlayFXEffectCommand(IronPlayFXEffect message)
        {
            this.message = message;
        }

        public IronPlayFXEffectCommand(IronPlayFXEffect message, float duration)
        {
            this.message = message;
            this.duration = duration;
        }

        public IronPlayFXEffectCommand(IronPlayFXEffect message, System.Action<GameObject> initializeEffect)
        {
            this.message = message;
            this.initializeEffect = initializeEffect;
        }

        protected override IEnumerator execute()
        {
            blocking = message.ShouldBlock;

            EffectLookup effectLookup = Finder.FindOrThrow<EffectLookup>();

            PrefabFlavorContext context = new PrefabFlavorContext()
                .WithFlavors(message.FX);

            Transform location = null;

            // A null or empty LocationID selects the named-anchor path below.
            if (message.LocationID != null && message.LocationID != Canis.utils.ids.EntityID.Empty)
            {
                location = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetEntityTransform(message.LocationID);

                // Multi FX anchor?
                IronFXAnchorMulti fxAnchorMulti = location.GetComponentInChildren<IronFXAnchorMulti>();
                // The multi-FX anchor is asked to play this FX and supplies its own location; if
                // that location is null, nothing is spawned.
                if (fxAnchorMulti)
                {
                    fxAnchorMulti.TryPlayFX(message.FX);
                    location = fxAnchorMulti.GetFXLocation(message.FX);
                }
            }
            else
            {
                IronFXAnchor anchor = effectLookup.GetFXAnchor(this.message.Anchor);
                anchor.TryPlayAnim();
                location = anchor.Anchor;
            }

            Animator effectAnimator = null;

            // With no location nothing is spawned or waited for, and the command ends at once and
            // stops blocking.
            if (location != null)
            {
                spawnedEffect = effectLookup.GetAndInstantiateEffect(context, location);
                if (spawnedEffect != null)
                {
                    effectAnimator = spawnedEffect.GetComponent<Animator>();
                    SubscriptionProvider subscriptionProvider = spawnedEffect.GetComponent<SubscriptionProvider>();
                    if (subscriptionProvider != null)
                    {
                        EntityComponent entityComponent = null;
                        // The player entity is looked up only for a non-empty PlayerID.
                        if (message.PlayerID != Canis.utils.ids.EntityID.Empty)
                        {
                            entityComponent = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.GetPlayerByEntityID(message.PlayerID);
                        }

                        LocalizableTextDataComponent localizableDataComponent = null;
                        if (message.Text != null)
                        {
                            // The text gets no key, so a GetText call without a key returns it as
                            // the first entry.
                            LocalizableTextKey textKey = new LocalizableTextKey { Text = message.Text };
                            localizableDataComponent = new LocalizableTextDataComponent(textKey);
                        }

                        solnerex.core.data.composition.DataComposition composition = new solnerex.core.data.composition.DataComposition();

                        if (entityComponent != null)
                        {
                            composition.Add(entityComponent.Clone());
                        }

                        if (localizableDataComponent != null)
                        {
                            composition.Add(localizableDataComponent);
                        }

                        // Data is assigned only when at least one of the two components was added;
                        // otherwise the provider keeps whatever data it already had.
                        if (!CollectionUtil.IsEmpty(composition))
                        {
                            subscriptionProvider.Data = composition;
                        }
                    }

                    initializeEffect?.Invoke(spawnedEffect);
                }

                blocking = message.ShouldBlock;

                // Wait the configured amount of time
                if (duration > 0)
                {
                    float counter = 0f;

                    while (counter < duration)
                    {
                        counter += Time.deltaTime;
                        yield return null;
                    }
                }
                else
                {
                    // Wait until the animation has played through once
                    while (effectAnimator != null && effectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                    {
                        yield return null;
                    }
                }

                Object.Destroy(spawnedEffect);
            }

            blocking = false;
            // Done!
        }

        /// <summary>
        /// Returns the component from the spawned effect, or T's default when nothing was spawned;
        /// callers can use it while execute is still waiting.
        /// </summary>
        public T GetEffectComponent<T>()
        {
            return spawnedEffect != null ? spawnedEffect.GetComponent<T>() : default;
        }
    }
}
