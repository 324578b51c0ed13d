/*
 * Defines the base cut-scene action and the command that plays it: wait initialDelay, step
 * whatever Play returns until it ends, then wait postDelay. With wait off, that sequence goes to
 * CommandUtil.Execute and the wrapper yields nothing itself.
 */
namespace cutscenes
{
	using System.Collections;
	using System.Collections.Generic;
	using solnerex.core.commands;
	using iron.match.commands;
	using UnityEngine;

	/// <summary>
	///		Base action function for cutscenes
	/// </summary>
	public class CutSceneAction : MonoBehaviour
	{
		public float initialDelay;
		public float postDelay;
		public bool wait = true;

		public virtual CutSceneCommand GetCommand() { return new CutSceneCommand(this); }

		/// <summary>
		/// Null means nothing to play, so only the delays run.
		/// </summary>
		public virtual IronMatchCommand Play() { return null; }
	}


	/// <summary>
	///		Command for cutscenes
	/// </summary>
	public class CutSceneCommand : IronMatchCommand
	{
		private CutSceneAction action;
		private IronMatchCommand command;

		public CutSceneCommand(CutSceneAction a)
		{
			this.action = a;
		}

		protected override IEnumerator execute()
		{
            if (this.action.wait)
            {
                var command = this.executeInternal();
                while (command.MoveNext())
                    yield return command.Current;
            }
            else
				CommandUtil.Execute(this.executeInternal());
        }

        private IEnumerator executeInternal()
        { 
			if(this.action.initialDelay > 0)
			{
				// Unscaled time ignores Time.timeScale: an initialDelay of 1.5 started at 10.0
				// yields each step until 11.5, and zero or negative delays skip this.
				var delayUntil = Time.unscaledTime + this.action.initialDelay;
				while (Time.unscaledTime < delayUntil)
					yield return null;
			}

            this.command = action.Play();
			if (this.command != null)
			{
				while (this.command.MoveNext())
					yield return this.command.Current;
			}

			if(this.action.postDelay > 0)
			{
				var delayUntil = Time.unscaledTime + this.action.postDelay;
				while (Time.unscaledTime < delayUntil)
					yield return null;
			}
		}

		/// <summary>
		/// False until Play has returned a command; after that it mirrors that command's flag.
		/// </summary>
		public override bool Blocking { get { return this.command != null && this.command.Blocking; } }
	}
}
