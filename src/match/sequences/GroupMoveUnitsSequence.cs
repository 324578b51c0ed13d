/*
 * Animates a group of units moving together. When the sequence carries a non-empty SeaPath, a
 * SeaBridgeMovementCommand plays along that path first. Otherwise, if the moves are ship moves
 * between non-area entities, a ShipMovementCommand plays instead. Afterwards every non-move child
 * runs in order, and then the EntityMovedCommands run together through Parallel, with the ship
 * stagger time as delay when the ship path was used.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using Canis.utils;
using Canis.utils.ids;
using iron.match.commands;
using UnityEngine;

namespace iron.match.sequences
{
    public class GroupMoveUnitsSequence : IronSequenceCommand
    {
        /// <summary>
        /// Passed to the ship movement command and reused as the Parallel delay whenever the ship
        /// path ran.
        /// </summary>
        private const float ShipStaggerTime = 0.7f;
        public override bool Blocking => true;

        [SequenceCommandConstructor("GroupMoveUnits")]
        public GroupMoveUnitsSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
        }

        protected override IEnumerator executeSequence()
        {
            var animationEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

            // Stays false on the sea-path branch, so the final parallel moves there get a delay of
            // 0.
            var useNodePath = false;
            var seaPath = GetAttribute<List<EntityID>>(IronAttributes.SeaPath).Value;
            if (!CollectionUtil.IsEmpty(seaPath))
            {
                var moveIds = new List<EntityID>();

                // Get the source and dest of first move command
                EntityID sourceId = null;
                EntityID destId = null;
                // This loop only inspects children and none has been stepped yet, so Parent still
                // gives each unit's location before the move.
                for (var i = 0; i < sequence.Count; i++)
                {
                    var seq = sequence[i];
                    if (seq is EntityMovedCommand moveCommand)
                    {
                        var movedId = moveCommand.Message.EntityID;
                        // Source and destination come from the first move only; later moves just
                        // add their ids to the group.
                        if (sourceId == null)
                        {
                            sourceId = animationEntities[movedId].Parent.EntityID;
                        }

                        if (destId == null)
                        {
                            destId = moveCommand.Message.DestinationID;
                        }

                        moveIds.Add(movedId);
                    }
                }

                var seaBridgeMovement =
                    new SeaBridgeMovementCommand(sourceId, moveIds, destId, seaPath);

                while (seaBridgeMovement.MoveNext())
                {
                    yield return seaBridgeMovement.Current;
                }
            }
            else
            {
                EntityID sourceId = null;
                EntityID destId = null;
                var moveIds = new List<EntityID>();
                // Check if we are just moving ships, if so we want to follow the node path in straight lines (no arc)
                for (var i = 0; i < sequence.Count; i++)
                {
                    var seq = sequence[i];
                    if (seq is EntityMovedCommand moveCommand)
                    {
                        var movedEntity = animationEntities[moveCommand.Message.EntityID];
                        var movedUnitType = movedEntity.GetAttribute(IronAttributes.IronType).Value;
                        var sourceUnitType = animationEntities[movedEntity.Parent.EntityID]
                            .GetAttribute(IronAttributes.IronType).Value;
                        var destUnitType = animationEntities[moveCommand.Message.DestinationID]
                            .GetAttribute(IronAttributes.IronType).Value;
                        if (movedUnitType != IronTypes.Ship)
                        {
                            break; // no
                        }

                        if (sourceUnitType == IronTypes.Area || destUnitType == IronTypes.Area)
                        {
                            break; // no
                        }
                        // The ?? keeps the first accepted move's source and destination for the
                        // whole group.
                        sourceId = sourceId ?? movedEntity.Parent.EntityID;
                        destId = destId ?? moveCommand.Message.DestinationID;
                        moveIds.Add(moveCommand.Message.EntityID);
                        useNodePath = true;
                    }
                }

                if (useNodePath)
                {
                    var movementPath = new ShipMovementCommand(sourceId, moveIds, destId, ShipStaggerTime);

                    while (movementPath.MoveNext())
                    {
                        yield return movementPath.Current;
                    }
                }
            }

            
            // Move commands were only inspected above; here the non-move children run in order,
            // and the moves are collected to run together after them.
            var moveCommands = new List<Command>();
            for (var i = 0; i < sequence.Count; i++)
            {
                if (sequence[i] is EntityMovedCommand fx)
                {
                    moveCommands.Add(fx);
                    continue;
                }

                while (sequence[i].MoveNext())
                {
                    yield return sequence[i].Current;
                }
            }

            // Example: after the ship path ran, 0.7 is passed to Parallel; on the sea-path branch
            // or when no ship path ran, 0 is passed.
            var delay = useNodePath ? ShipStaggerTime : 0f;
            var parallelMove = moveCommands.Parallel(delay);

            while (parallelMove.MoveNext())
            {
                yield return parallelMove.Current;
            }
        }

    }
}
