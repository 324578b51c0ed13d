/*
 * Cutscene step that moves the camera to one board area and holds until the move finishes. The
 * enumerator looks up the area's transform by node index and asks the camera control provider to
 * pan to its position. It then yields one frame at a time while Panning stays true.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using iron.match.entities;
using iron.match.commands;
using iron.camera;
using IronCanis.data;
using UnityEngine;

namespace iron.match.scenario.cutscene
{
    public class CutscenePanToRegion : cutscenes.CutSceneAction
    {
        [SerializeField]
        private IronNodeIndex node;
        public override commands.IronMatchCommand Play()
        {
            return new solnerex.core.commands.IronExecuteEnumerator(play(), true);
        }
        
        private IEnumerator play()
        {
            var cameraController = Finder.FindOrThrow<CameraControlProvider>();
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            var areaTransform = areaEntities.GetAreaTransform(node);
            
            cameraController.PanToLocation(areaTransform.position, true);
            // Polling Panning each frame keeps the cutscene on this step until the camera arrives.
            // If panning is already over, the loop does not run.
            while (cameraController.Panning)
            {
                yield return null;
            }
        }
    }
}
