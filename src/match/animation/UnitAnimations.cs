/*
 * Drives a unit's move, combat and death animations and plays the move sounds. MoveStart sets
 * Move, plays the optional start clip and starts the loop clip. MoveEnd clears Move, stops the
 * loop and plays the end clip. Kill fires the Dead trigger and waits for the "Unblock" signal, so
 * the caller must run it as a coroutine.
 */
using System.Collections;
using solnerex.core.animation;
using UnityEngine;
using AudioUtil = lotus.AudioUtil;
using Command = solnerex.core.commands.Command;

namespace iron.match.animation
{
	public class UnitAnimations : MonoBehaviour
	{
		private static readonly int Move = Animator.StringToHash("Move");
		private static readonly int Combat = Animator.StringToHash("Combat");
		private static readonly int Dead = Animator.StringToHash("Dead");
		
		[SerializeField] private Animator animator;
		[SerializeField] private AnimationSignal animationSignal;

		[SerializeField] private string audioMoveStart;
		[SerializeField] private string audioMoveLoop;
		[SerializeField] private string audioMoveEnd;

		private AudioObject moveLoop;
		private bool moving;
		
		public void MoveStart()
		{
			// Only the move methods check the animator for null; the combat and Kill methods
			// assume it is assigned.
			if (animator != null)
				animator.SetBool(Move, true);
			
			// A loop from an earlier move is stopped and cleared before restarting.
			if (moveLoop)
				moveLoop.Stop();
			moveLoop = null;
			// An empty or null clip name skips that sound.
			if (!string.IsNullOrEmpty(audioMoveStart))
				AudioUtil.Play(audioMoveStart, transform);

			playMoveLoop();
		}

		private void playMoveLoop()
		{
			if (!string.IsNullOrEmpty(audioMoveLoop))
				moveLoop = AudioUtil.Play(audioMoveLoop, transform);
		}
		
		public void MoveEnd()
		{
			if (animator != null)
				animator.SetBool(Move, false);

			if (moveLoop)
				AudioController.Stop(moveLoop.audioID);
			if (!string.IsNullOrEmpty(audioMoveEnd))
				AudioUtil.Play(audioMoveEnd, transform);

			moveLoop = null;
			moving = false;
		}

		public void CombatStart()
		{
			animator.SetBool(Combat, true);
		}

		public void CombatEnd()
		{
			animator.SetBool(Combat, false);
		}

		public IEnumerator Kill()
		{
			animator.SetTrigger(Dead);
			var waitSignal = animationSignal.GetWaitForSignal("Unblock");
			while (waitSignal.MoveNext()) yield return waitSignal.Current;
			
			// The signal is reset only after the wait ends.
			animationSignal.Reset();
		}
	}
}
