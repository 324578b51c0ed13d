/*
 * Keeps as many instantiated token prefabs as the subclass's tokenCount reports, lining them up
 * along x. Each model change adds tokens to the end, each placed after the previous one, or
 * removes tokens from the end until the counts match.
 */
using solnerex.core.match;
using System;
using iron.match.components;
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.renderers.area
{
    /// <summary>
    /// Renders tokens representing token data
    /// </summary>
    public abstract class AreaTokenRenderer : Subscriber<AreaData>
    {
        [SerializeField] private GameObject tokenPrefab;
        /// <summary>
        /// Gap in world units added after the previous token's half-width.
        /// </summary>
        [SerializeField] private float tokenSpacing = 0.2f;
        
        private readonly List<GameObject> instantiatedPrefabs = new List<GameObject>();

        protected abstract int tokenCount { get; }

        protected sealed override void modelChanged()
        {
            base.modelChanged();

            while (instantiatedPrefabs.Count < tokenCount)
            {
                GameObject newToken = Instantiate(tokenPrefab, transform, false);
                instantiatedPrefabs.Add(newToken);
                
                //apply spacing if this isn't the first entity
                if (instantiatedPrefabs.Count > 1)
                {
                    var previousRenderer = instantiatedPrefabs[instantiatedPrefabs.Count - 2].GetComponent<Renderer>();

                    Vector3 tokenPosition = previousRenderer.transform.position;
                    // Example: previous token at x 1.0 with extents.x 0.1 and spacing 0.2 puts the
                    // new one at x 1.3; the first token keeps the prefab's own position under this
                    // transform.
                    tokenPosition.x += previousRenderer.bounds.extents.x + tokenSpacing;
            
                    newToken.transform.position = tokenPosition;
                }
            }

            while (instantiatedPrefabs.Count > tokenCount)
            {
                // Removal works from the end, so the remaining tokens keep their positions.
                // Unity's Destroy is deferred, but the list entry goes at once, so the loop ends.
                Destroy(instantiatedPrefabs[instantiatedPrefabs.Count - 1]);
                instantiatedPrefabs.RemoveAt(instantiatedPrefabs.Count - 1);
            }
        }
    }
}
