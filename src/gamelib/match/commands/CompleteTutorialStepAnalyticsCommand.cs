/*
 * Reports the completion of a tutorial step, with its ID and sequence number, to the
 * TutorialAnalyticsManager. It finishes in one step, and Blocking is false.
 */
using System.Collections;

using iron.asmodee.analytics;
using iron.match.commands;

using solnerex.core;

namespace gamelib.match.commands
{
	public class CompleteTutorialStepAnalyticsCommand : IronMatchCommand
	{
		private string StepID;
		private float SeqNumber;

		public CompleteTutorialStepAnalyticsCommand(string stepID, float seqNumber)
		{
			StepID = stepID;
			SeqNumber = seqNumber;
		}

		protected override IEnumerator execute()
		{
			Finder.FindOrThrow<TutorialAnalyticsManager>().CompleteCurrentStep(StepID, SeqNumber);
			yield break;
		}

		public override bool Blocking
		{
			get { return false; }
		}
	}
}
