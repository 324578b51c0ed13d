/*
 * A cut-scene action that fires its signal string through the CutSceneManager. Play only wraps an
 * iterator in a non-blocking IronExecuteEnumerator, so the manager lookup and the signal happen on
 * the command's first step, not when Play is called; ToString gives the line CutScene.ToString
 * lists.
 */
namespace cutscenes
{
	using System.Collections;
	using System.Collections.Generic;
	using solnerex.core.commands;
	using solnerex.core.data.composition;
	using solnerex.core.match.input;
	using solnerex.core.providers;
	using iron.match.data;
	using iron.match.data.composition;
	using iron.match.factories;
	using Canis.messages.scenario;
	using iron.match.commands;
	using iron.match.data.composition.units;
	using iron.match.data.composition.tiles;
	using Canis;
	using Canis.controllers;
	using Cinemachine.Timeline;
	using Core.Commands;
	using gamelib.data;
	using IronCanis.providers;
	using Logging;
	using UnityEngine;

	public class CutSceneEmitSignal : CutSceneAction
	{
		public string signal;

		public override IronMatchCommand Play()
		{
			return new IronExecuteEnumerator(this.play());
		}

		private IEnumerator play()
		{
			var csm = solnerex.core.Finder.FindOrThrow<CutSceneManager>();
			csm.FireSignal(this.signal);

            yield break;
        }

        public override string ToString()
		{
			return "Emit Signal: " + this.signal;
		}
	}
}
