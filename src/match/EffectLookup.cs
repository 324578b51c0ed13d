/*
 * Keeps a string-keyed registry of effect anchors and wraps a flavor-based prefab loader so
 * callers can instantiate effects under a parent. Each key can be registered only once, and
 * lookups of unknown keys return null.
 */
using System;
using System.Collections.Generic;
using solnerex.core.prefabs.implementations.byflavor;
using iron.match.entities;
using UnityEngine;
using Object = UnityEngine.Object;

namespace iron.match
{
    public class EffectLookup : MonoBehaviour
    {
        [SerializeField]
        private PrefabByFlavorLoader loader;

        private readonly Dictionary<string, IronFXAnchor> fxAnchors = new Dictionary<string, IronFXAnchor>();

        public void RegisterEffectAnchor(string pID, IronFXAnchor pAnchor)
        {
            // A second registration under an existing key is logged as an error and ignored, so
            // the first anchor is kept.
            if (fxAnchors.ContainsKey(pID))
            {
                Debug.LogError("Anchor for key " + pID + " already exists", pAnchor);
                return;
            }

            fxAnchors[pID] = pAnchor;
        }

        public IronFXAnchor GetFXAnchor(string pID)
        {
            fxAnchors.TryGetValue(pID, out var anchor);
            return anchor;
        }

        public T GetAndInstantiateEffectWithComponent<T>(PrefabFlavorContext context, Transform parent) {
            return loader.GetAndInstantiatePrefab(context,
                    parent, false)
                .GetComponent<T>();
        }

        public GameObject GetAndInstantiateEffect(PrefabFlavorContext context, Transform parent) {
            // The null-conditional makes this return null when the loader yields no instance.
            return loader.GetAndInstantiatePrefab(context,
                    parent, false)?.gameObject;
        }
    }
}
