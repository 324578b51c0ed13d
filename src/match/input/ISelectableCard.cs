/*
 * Exposes a card's GameObject and whether that card was selected.
 */
using UnityEngine;

namespace iron.match.input
{
    public interface ISelectableCard
    {
        bool WasSelected();

        GameObject CardObject { get; }
    }
}
