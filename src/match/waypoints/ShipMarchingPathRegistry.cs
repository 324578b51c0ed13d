/*
 * ScriptableObject that maps source<>destination keys to ship marching path data. GetPathData
 * tries the forward key, then the reversed key, and returns null if neither exists. There is no
 * fallback table and no region check. The map is built in Awake, or on the first lookup if still
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.waypoints
{
    [CreateAssetMenu(fileName = "ShipMarchingPathRegistry", menuName = "Iron/Sea Marching Path Registry")]
    public class ShipMarchingPathRegistry : ScriptableObject
    {
        [SerializeField]
        List<ShipMarchingPathData> paths;

        Dictionary<string, ShipMarchingPathData> pathMap;

        const string Delineator = "<>";

        void Awake()
        {
            ingestAllPaths();
        }

        void ingestAllPaths()
        {
            pathMap = new Dictionary<string, ShipMarchingPathData>(paths.Count);
            foreach (var path in paths)
            {
                // A later entry with the same Key overwrites an earlier one, and a null Key
                // throws.
                pathMap[path.Key] = path;
            }
        }

        public ShipMarchingPathData GetPathData(IronCanis.data.IronNodeIndex sourceIndex, IronCanis.data.IronNodeIndex destinationIndex)
        {
            // try lookup for forward path
            var key = $"{sourceIndex}{Delineator}{destinationIndex}";
            var pathData = tryGetPathData(key);

            // do lookup in opposite direction if necessary
            if (pathData == null)
            {
                key = $"{destinationIndex}{Delineator}{sourceIndex}";
                pathData = tryGetPathData(key);
            }

            return pathData;
        }

        ShipMarchingPathData tryGetPathData(string key)
        {
            // Builds the map on demand, so lookups work even when Awake has not built it.
            if (pathMap == null)
            {
                ingestAllPaths();
            }

            ShipMarchingPathData pathData;
            pathMap.TryGetValue(key, out pathData);
            return pathData;
        }
    }
}
