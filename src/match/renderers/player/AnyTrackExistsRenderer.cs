/*
 * When enabled, shows the listed objects if the local player entity has at least one of three
 * children: SwordToken, RavenToken or IronThroneToken. Otherwise the objects are hidden.
 */
using solnerex.core;
using solnerex.core.match;
using iron.util;

using UnityEngine;

namespace iron.match.renderers.player
{
    public class AnyTrackExistsRenderer : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] trackExistsObjects;

        private void OnEnable()
        {
            var match = Finder.FindOrThrow<IronBaseMatch>();
            // The local player entity must exist, since its children are read without a null
            // check.
            EntityComponent localPlayer = match.GetLocalPlayerEntity();

            EntityComponent sword = localPlayer.GetChildByName("SwordToken");
            EntityComponent raven = localPlayer.GetChildByName("RavenToken");
            EntityComponent throne = localPlayer.GetChildByName("IronThroneToken");
            
            // Example: a player holding only the RavenToken gets show = true. Nothing is
            // re-checked until OnEnable runs again.
            bool show = sword != null || raven != null || throne != null;
            foreach (var trackObject in trackExistsObjects)
            {
                trackObject.SetActive(show);
            }
        }
    }
}
