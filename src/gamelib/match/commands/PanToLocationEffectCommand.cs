/*
 * Pans the camera to the transform of the area named by the message's Node. It then polls once per
 * frame until Panning turns false, and it blocks while doing so.
 */
using System.Collections;

using IronCanis.networking.messages.effect;

using iron.match;
using iron.match.entities;
using iron.match.commands;
using iron.camera;

using UnityEngine;

using solnerex.core;
using solnerex.core.match.commands;

using EntityComponent = solnerex.core.match.EntityComponent;


namespace gamelib.match.commands
{
	public class PanToLocationEffectCommand : IronMatchCommand
	{
		readonly PanToLocationEffect message;


		[MessageCommandConstructor(IsOverride = true)]
		public PanToLocationEffectCommand(PanToLocationEffect message)
		{
			this.message = message;
		}


		public override bool Blocking
		{
			get { return true; }
		}


		protected override IEnumerator execute()
		{
			CameraControlProvider cameraController = Finder.FindOrThrow<CameraControlProvider>();
			Transform area = Finder.FindOrThrow<AreaEntities>().GetAreaTransform(message.Node);
			cameraController.PanToLocation(area.position, false);

			while (cameraController.Panning)
			{
				yield return null;
			}
		}
	}
}
