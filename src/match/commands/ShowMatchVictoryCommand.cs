/*
 * Plays the end-of-match victory view for the winning player. It gathers the transforms of every
 * node and port the winner controls. It then zooms the camera to frame their average position and
 * the transform farthest from that average, and waits for the camera to settle. Next it plays
 * every victory renderer under those transforms one after another. Finally it holds the view for
 * 1.5 seconds before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Canis.entities;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match.entities;
using iron.camera;
using iron.match.entities;
using iron.match.renderers.endgame;
using UnityEngine;

namespace iron.match.commands
{

    public class ShowMatchVictoryCommand : IronMatchCommand
    {
        private readonly AccountID winner;

        public ShowMatchVictoryCommand(AccountID winner)
        {
            this.winner = winner;
        }

        protected override IEnumerator execute()
        {
            var match = Finder.FindOrThrow<IronBaseMatch>();

            var ironEntities = match.MatchData.AnimationEntities;
            var areaEntities = Finder.FindOrThrow<AreaEntities>();
            var playerEntity = match.Match.GetPlayerEntity(winner) as IronPlayer;

            var cameraControlProvider = Finder.FindOrThrow<CameraControlProvider>();

            var controlledNodes = playerEntity.GetControlledNodes();
            var controlledPorts = playerEntity.GetControlledPorts();

            var allControlled = controlledNodes.Concat(controlledPorts);

            float avgX = 0;
            float avgZ = 0;
            int count = 0;

            var areaTransforms = new List<Transform>(allControlled.Count());
            foreach (var entity in allControlled)
            {
                // Controlled entities come from the match model; their animation entities, looked
                // up by entity id, hold the index attributes used to find the scene transforms.
                var ironEntity = ironEntities[entity.EntityID];
                // A missing index falls back to -1.
                var index = ironEntity.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value ?? (IronNodeIndex) (-1);

                Transform areaTransform = null;

                // Ports have no area transform of their own here: their transform is looked up by
                // the parent node's index.
                var isPort = ironEntity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.PORT;
                if (isPort)
                {
                    var parentIndex =
                        ironEntity.Parent.GetAttribute<IronNodeIndex?>(IronAttributes.Index).Value ?? (IronNodeIndex) (-1);
                    areaTransform = areaEntities.GetPortTransform(parentIndex);
                }
                else
                {
                    areaTransform = areaEntities.GetAreaTransform(index);
                }

                avgX += areaTransform.position.x;
                avgZ += areaTransform.position.z;
                
                areaTransforms.Add(areaTransform);
            }

            // The center is the plain average on the ground plane; for areas at x, z of (0, 0) and
            // (4, 2) it is (2, 0, 2).
            avgX = avgX/allControlled.Count();
            avgZ = avgZ/allControlled.Count();

            var center = new Vector3(avgX, 0, avgZ);

            // Finds the transform farthest from the center, measured in 3D from a point at height
            // 0; the first transform seeds the maximum.
            Vector3? furthestPoint = null;
            var maxDist = 0f;
            foreach (var areaTransform in areaTransforms)
            {
                if (furthestPoint == null)
                {
                    maxDist = Vector3.Distance(center, areaTransform.position);
                    furthestPoint = areaTransform.position;
                }
                else if (Vector3.Distance(center, areaTransform.position) > maxDist)
                {
                    maxDist = Vector3.Distance(center, areaTransform.position);
                    furthestPoint = areaTransform.position;
                }
            }

            // Zooms so that the farthest controlled area comes into view around the center.
            cameraControlProvider.ZoomToBringInView(center, furthestPoint.Value);

            var tolerance = 10f;
            // Renderers start only after the camera has stopped panning and is within the zoom
            // tolerance.
            while (cameraControlProvider.Panning || !cameraControlProvider.WithinZoomTolerance(tolerance))
            {
                yield return null;
            }

            foreach (var areaTransform in areaTransforms)
            {
                var victoryRenderers = areaTransform.GetComponentsInChildren<IVictoryRenderer>();

                // Each renderer's Play coroutine runs to its end before the next one starts, so
                // the effects play in sequence, area by area.
                if (victoryRenderers != null)
                {
                    foreach (var victoryRenderer in victoryRenderers)
                    {
                        var vfxPlayer = victoryRenderer.Play();
                        while (vfxPlayer.MoveNext())
                        {
                            yield return vfxPlayer.Current;
                        }
                    }
                }
            }

            var exitTime = 1.5f;
            var timer = 0f;
            // Holds the final view for 1.5 seconds of accumulated frame time before the command
            // ends.
            while (timer < exitTime)
            {
                timer += Time.deltaTime;
                yield return null;
            }

        }

        public override bool Blocking
        {
            get { return true; }
        }
    }

}
