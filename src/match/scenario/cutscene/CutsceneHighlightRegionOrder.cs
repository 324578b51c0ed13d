/*
 * Cutscene step that highlights the order token of one board area. Play wraps a one-pass
 * enumerator in a command. The enumerator looks up the area's transform by node index, finds an
 * AreaOrderTokenRenderer beneath it and calls Highlight, then ends without waiting for anything.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using iron.match.commands;
using iron.match.entities;
using iron.match.renderers.area;
using IronCanis.data;
using UnityEngine;

namespace iron.match.scenario.cutscene
{
    /// <summary>
    /// Triggers the highlight fest on an area's order token
    /// </summary>
    public class CutsceneHighlightRegionOrder : cutscenes.CutSceneAction
    {
        /// <summary>
        /// Node index of the area whose order token is highlighted, set in the inspector.
        /// </summary>
        [SerializeField]
        private IronNodeIndex node;

        public override commands.IronMatchCommand Play()
        {
            return new solnerex.core.commands.IronExecuteEnumerator(play(), true);
        }
    
        private IEnumerator play()
        {
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            var areaTransform = areaEntities.GetAreaTransform(node);
            // GetComponentInChildren checks the area object itself first and returns the first
            // renderer it finds, so only one token is highlighted.
            var areaOrderTokenRenderer = areaTransform.GetComponentInChildren<AreaOrderTokenRenderer>();
            areaOrderTokenRenderer.Highlight();
            
            yield break;
        }
    }
}
