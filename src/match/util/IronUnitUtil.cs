/*
 * Extension method that tells whether an IronTypes value is one of the four unit kinds: TheHound,
 * Footmen, Mounted or Elephant.
 */
using IronCanis.data;
using UnityEngine;

namespace iron.match.util
{
    public static class IronUnitUtil 
    {
        public static bool IsUnitType(this IronTypes ironType)
        {
            return
                ironType == IronTypes.TheHound ||
                ironType == IronTypes.Footmen ||
                ironType == IronTypes.Mounted ||
                ironType == IronTypes.Elephant;
        }
    }
}
