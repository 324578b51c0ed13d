/*
 * On a SetHudVisibilityEffect message, makes the player HUD visible. The message's contents are
 * never read and always lead to visibility true. It finishes in one step and does not block.
 */
using System.Collections;

using IronCanis.networking.messages.effect;

using iron.match.commands;
using iron.match.ui;

using solnerex.core;
using solnerex.core.match.commands;


namespace gamelib.match.commands
{
	public class SetHudVisibilityEffectCommand : IronMatchCommand
	{
		[MessageCommandConstructor]
		public SetHudVisibilityEffectCommand(SetHudVisibilityEffect message)
		{
		}

		protected override IEnumerator execute()
		{
			PlayerHudController hudController =  Finder.FindOrThrow<PlayerHudController>();
			hudController.SetHudVisibility(true);

			yield break;
		}

		public override bool Blocking
		{
			get { return false; }
		}
	}
}
