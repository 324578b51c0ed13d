/*
 * Moves a Transform toward a fixed world point at a constant speed, one step per frame, as a
 * blocking match command. It optionally turns the transform first and runs the optional start and
 * end callbacks around the movement.
 */
using System;
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using UnityEngine;

namespace iron.match.commands
{
    public class MoveTransformToWaypoint : IronMatchCommand
    {
        /// <summary>
        /// Every step of the move happens inside execute, which yields once per frame until the
        /// target is reached.
        /// </summary>
        public override bool Blocking => true;
        
        /// <summary>
        /// These values are captured at construction and never change, so the target point is fixed
        /// even if the scene moves later.
        /// </summary>
        private readonly Transform transform;
        private readonly Vector3 waypoint;
        private readonly float speed;
        private readonly bool updateRotation;
        /// <summary>
        /// Runs once before any rotation or movement; it may be null.
        /// </summary>
        private readonly Action onStart;
        /// <summary>
        /// Runs once after the transform reaches the waypoint; it may be null.
        /// </summary>
        private readonly Action onEnd;
        
        public MoveTransformToWaypoint(Transform transform, Vector3 waypoint, float speed,
            bool updateRotation = true, Action onStart = null, Action onEnd = null)
        {
            this.transform = transform;
            this.waypoint = waypoint;
            this.speed = speed;
            this.updateRotation = updateRotation;
            this.onStart = onStart;
            this.onEnd = onEnd;
        }

        protected override IEnumerator execute()
        {
            onStart?.Invoke();
            if (updateRotation)
            {
                // The look direction is negated, so the transform's forward axis points away from
                // the waypoint rather than toward it.
                transform.rotation = Quaternion.LookRotation(-(waypoint - transform.position));
            }
            
            // Unity's Vector3 inequality uses an approximate comparison, so the loop ends when the
            // position is within a tiny tolerance of the waypoint.
            while (transform.position != waypoint)
            {
                float distance = Vector3.Distance(transform.position, waypoint);
                // Dividing speed * deltaTime by the remaining distance turns Lerp into a
                // constant-speed step. With distance 10, speed 5 and deltaTime 0.02, t is 0.01 and
                // the step is 0.1 units. Once speed * deltaTime reaches the remaining distance, t
                // is 1 or more, Lerp clamps it, and the position lands exactly on the waypoint.
                transform.position = Vector3.Lerp(transform.position, waypoint, speed * Time.deltaTime / distance);
                yield return null;
            }
            
            onEnd?.Invoke();
        }
    }
}
