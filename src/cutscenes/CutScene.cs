/*
 * Collects the CutSceneAction components on its GameObject when Unity starts it, registers itself
 * with the scene's CutSceneManager under its key, and on request turns those actions into one
 * command that runs them one after another in component order.
 */
namespace cutscenes
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using solnerex.core.commands;
	using iron.match.commands;
	using UnityEngine;
	using Random = UnityEngine.Random;

	public class CutScene : MonoBehaviour, LocalData<string>
	{
		public string key;

		private List<CutSceneAction> actions;

		private void Start()
		{
			var manager = solnerex.core.Finder.FindOrThrow<CutSceneManager>();

			// GetCutScene reads this list, so it must not be called before Start has run; ToString
			// instead tolerates the null.
			this.actions = this.GetComponents<CutSceneAction>().ToList();
			manager.AddCutScene(this);
		}

		public IronMatchCommand GetCutScene()
		{
			var actionCommands = new List<IronMatchCommand>();
			foreach (var a in this.actions)
			{
				if (a != null)
					actionCommands.Add(a.GetCommand());
			}

			return new IronMatchExecuteSerial(actionCommands);
		}

		public string GetKey()
		{
			return this.key;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			if (this.actions != null)
			{
				foreach (var action in this.actions)
				{
					if (action != null)
						sb.AppendLine(action.ToString());
				}
			}

			return sb.ToString();
		}
	}
}
