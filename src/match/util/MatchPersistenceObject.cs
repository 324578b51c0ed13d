/*
 * An empty MonoBehaviour that declares no members of its own.
 */
using UnityEngine;

namespace iron.match.util
{
    public class MatchPersistenceObject : MonoBehaviour
    {
    }
}
