/*
 * A cut-scene action that logs its step ID and sequence number to the Unity console, then plays a
 * tutorial-step-started analytics command built from them.
 */
using gamelib.match.commands;
using iron.match.commands;
using UnityEngine;

namespace cutscenes
{
	public class CutSceneStartTutorialAnalyticsLog : CutSceneAction
	{
		[SerializeField]
		private string StepID;
		[SerializeField]
		private float SequenceNumber;

		public override IronMatchCommand Play()
		{
			Debug.Log(string.Format("CutSceneAnalyticsLog: {0} {1}", this.StepID, this.SequenceNumber));
			return new StartTutorialStepAnalyticsCommand(this.StepID, this.SequenceNumber);
		}
	}
}
