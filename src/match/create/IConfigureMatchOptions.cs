/*
 * Writes settings into a match-options string dictionary and reports whether the match is ready to
 * start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace iron.match.create
{
    public interface IConfigureMatchOptions
    {
        bool ReadyToStart { get; }

        void Configure(Dictionary<string, string> matchOptions);
    }
}
