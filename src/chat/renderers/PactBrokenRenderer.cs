/*
 * Shows a broken-pact marker on one house slot when that house's account appears in the pact's
 * broken list. The model pairs the house entity with its pact data.
 */
using Canis.utils.ids;
using solnerex.core.match;
using iron.chat.components;
using UnityEngine;

namespace iron.chat.renderers
{
    /// <summary>
    ///    <para>
    ///       Renders a broken icon.
    ///    </para>
    /// </summary>
    public sealed class PactBrokenRenderer : VersionedSubscriber<PlayerPactDataComponent>
    {
        [SerializeField]
        private GameObject brokenImage;
        
        protected override void dirtyUpdate()
        {
            var matchEntity = model.GetOne<EntityComponent>();

            brokenImage.SetActive(model.Pact.Broken.Contains(matchEntity.OwningPlayerID));
        }
    }
}
