/*
 * ScriptableObject that maps keys of the form source<>destination to sea bridge path data, with a
 * primary table and a fallback table. GetPathData tries the forward key and then the reversed key
 * in the primary table. If the data found does not match the given regions in either direction, it
 * repeats the lookup in the fallback table and returns that result without checking it. The
 * dictionaries are built in Awake, or on the first lookup if still null.
 */
using System.Collections.Generic;
using iron.match.entities;
using UnityEngine;

namespace iron.match.waypoints
{
    [CreateAssetMenu(fileName = "SeaBridgePathRegistry", menuName = "Iron/Sea Bridge Path Registry")]
    public class SeaBridgePathRegistry : ScriptableObject {

        [SerializeField]
        List<SeaBridgePathData> paths;

        [SerializeField]
        List<SeaBridgePathData> fallbackPaths;

        Dictionary<string, SeaBridgePathData> pathMap;

        Dictionary<string, SeaBridgePathData> fallbackPathMap;

        /// <summary>
        /// An entry's Key must be the two area enum names joined by this separator.
        /// </summary>
        const string Delineator = "<>";

        void Awake()
        {
            ingestAllPaths();
            ingestAllFallbackPaths();
        }

        void ingestAllPaths()
        {
            pathMap = new Dictionary<string, SeaBridgePathData>(paths.Count);
            foreach (var path in paths)
            {
                // A later entry with the same Key overwrites an earlier one, and a null Key
                // throws.
                pathMap[path.Key] = path;
            }
        }

        void ingestAllFallbackPaths()
        {
            fallbackPathMap = new Dictionary<string, SeaBridgePathData>(fallbackPaths.Count);
            foreach (var path in fallbackPaths)
            {
                fallbackPathMap[path.Key] = path;
            }
        }

        public SeaBridgePathData GetPathData(IronCanis.data.IronNodeIndex sourceIndex, IronCanis.data.IronNodeIndex destinationIndex, List<AreaEntity> regions = null, bool useFallback = false)
        {
            // try lookup for forward path
            var key = $"{sourceIndex}{Delineator}{destinationIndex}";
            var pathData = tryGetPathData(key, useFallback);

            // do lookup in opposite direction if necessary
            if (pathData == null)
            {
                key = $"{destinationIndex}{Delineator}{sourceIndex}";
                pathData = tryGetPathData(key, useFallback);
            }

            // The regions argument must be non-null whenever the primary table has an entry,
            // because that entry is checked against it. A primary miss returns null without trying
            // the fallback table.
            if (pathData != null && !useFallback && !isValidPath(pathData, regions))
            {
                return GetPathData(sourceIndex, destinationIndex, regions, true);
            }

            return pathData;
        }

        /// <summary>
        /// The region count must match. The order may then run either way, chosen by whether the
        /// path's first area equals the last region. For example, data L1,S1,L2 against regions
        /// L2,S1,L1 is inverted, so L1 is compared with regions[2].
        /// </summary>
        bool isValidPath(SeaBridgePathData pathData, List<AreaEntity> regions)
        {
            if (pathData.GetRegionCount() != regions.Count) return false;
            var pathRegions = pathData.GetPathRegions();
            bool inverted = pathRegions[0] == regions[regions.Count - 1].NodeLocation;

            for (int i = 0; i < pathRegions.Count; ++i)
            {
                if (!inverted)
                {
                    if (pathRegions[i] != regions[i].NodeLocation)
                    {
                        return false;
                    }
                }
                else if (pathRegions[i] != regions[regions.Count - 1 - i].NodeLocation)
                {
                    return false;
                }
            }

            return true;
        }

        SeaBridgePathData tryGetPathData(string key, bool useFallback = false)
        {
            // Builds any missing map on demand, so lookups work even when Awake has not built it.
            if (pathMap == null)
            {
                ingestAllPaths();
            }
            if (fallbackPathMap == null)
            {
                ingestAllFallbackPaths();
            }

            SeaBridgePathData pathData = null;
            if (useFallback)
            {
                fallbackPathMap.TryGetValue(key, out pathData);
            }
            else
            {
                pathMap.TryGetValue(key, out pathData);
            }

            return pathData;
        }
    }
}
