/*
 * A cut-scene action that logs its step ID and sequence number to the Unity console, then plays a
 * tutorial-step-completed analytics command built from them.
 */
using gamelib.match.commands;
using iron.match.commands;
using UnityEngine;

namespace cutscenes
{
	public class CutSceneCompleteTutorialAnalyticsLog : CutSceneAction
	{
		[SerializeField]
		private string StepID;
		[SerializeField]
		private float SequenceNumber;

		public override IronMatchCommand Play()
		{
			Debug.Log(string.Format("CutSceneAnalyticsLog: {0} {1}", this.StepID, this.SequenceNumber));
			return new CompleteTutorialStepAnalyticsCommand(this.StepID, this.SequenceNumber);
		}
	}
}
