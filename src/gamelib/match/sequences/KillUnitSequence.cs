/*
 * Runs the "KillUnit" sequence. The constructor resolves the killed entity from the first
 * EntityMovedCommand in the sequence. Execution pans the camera to that unit when it is not within
 * view, using a 0.3 margin argument, and waits until the pan ends. It then calls CombatEnd and
 * steps through the Kill animation. Only after that does it run every sub-command in order, so the
 * recorded move plays after the death animation.
 */
using System.Collections;
using System.Collections.Generic;

using Canis.utils.ids;

using iron.camera;
using iron.match;
using iron.match.animation;
using iron.match.commands;
using iron.match.entities;
using iron.match.renderers.unit;
using iron.match.sequences;

using UnityEngine;

using solnerex.core;
using solnerex.core.match.commands;

using EntityComponent = solnerex.core.match.EntityComponent;

namespace gamelib.match.sequences
{
	public class KillUnitSequence : IronSequenceCommand
	{
		private EntityComponent killedEntity;


		public override bool Blocking
		{
			get { return true; }
		}


		[SequenceCommandConstructor("KillUnit")]
		public KillUnitSequence(SequenceID id, string name, IList<solnerex.core.commands.Command> sequence) : base(id, name, sequence)
		{
			foreach (solnerex.core.commands.Command command in sequence)
			{
				if (command is EntityMovedCommand movedCommand)
				{
					IronMatchData matchData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
					killedEntity = matchData.AnimationEntities[movedCommand.Message.EntityID];
					// Only the first EntityMovedCommand is used, and later ones are ignored.
					return;
				}
			}
		}


		protected override IEnumerator executeSequence()
		{
			AreaEntities areaEntities = Finder.FindOrThrow<AreaEntities>();
			CameraControlProvider cameraControl = Finder.FindOrThrow<CameraControlProvider>();
			// When no moved entity was found, unitTransform and unitAnimations stay null, so the
			// pan and animations are skipped and only the sub-commands run.
			Transform unitTransform = killedEntity == null ? null : areaEntities.GetUnitTransform(killedEntity);
			UnitAnimations unitAnimations = unitTransform?.GetComponent<UnitRenderer>().UnitAnimations;

			if (unitTransform != null && !cameraControl.IsInCamera(unitTransform, 0.3f))
			{
				cameraControl.PanToLocation(unitTransform.position, false);
				while (cameraControl.Panning)
				{
					yield return null;
				}
			}

			if (unitAnimations != null)
			{
				unitAnimations.CombatEnd();
				IEnumerator kill = unitAnimations.Kill();
				while (kill.MoveNext())
				{
					yield return kill.Current;
				}
			}

			for (int i = 0; i < sequence.Count; i++)
			{
				solnerex.core.commands.Command seq = sequence[i];
				while (seq.MoveNext())
				{
					yield return seq.Current;
				}
			}
		}
	}
}
