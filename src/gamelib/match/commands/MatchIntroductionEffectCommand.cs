/*
 * Handles the match-introduction effect. It places an "IntroBanner" effect at the player-banner
 * anchor of every map area that has a home house, and gives each banner data from a clone of the
 * player whose House equals that area's HomeArea. It then turns on the pan virtual camera,
 * triggers the dolly cart's "PanDown" animation and waits for it to play through before turning
 * the camera off. If any home area has no matching player, it shows an error prompt and ends at
 * once, skipping the pan.
 */
using System.Collections;
using System.Linq;

using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;

using iron.camera;
using iron.match;
using iron.match.animation;
using iron.match.entities;
using iron.match.online;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.match.commands;
using iron.prompt.data;

using UnityEngine;

using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using solnerex.core.prefabs.implementations.byflavor;

using EntityComponent = solnerex.core.match.EntityComponent;

namespace gamelib.match.commands
{
	public class MatchIntroductionEffectCommand : IronMatchCommand
	{
		[MessageCommandConstructor]
		public MatchIntroductionEffectCommand(MatchIntroductionEffect message)
		{
		}
		
		protected override IEnumerator execute()
		{
			IronMatchData matchData = Finder.FindOrThrow<IronBaseMatch>().MatchData;
			EffectLookup lookup = Finder.FindOrThrow<EffectLookup>();
			AreaEntities ae = Finder.FindOrThrow<AreaEntities>();

			// An area with no HomeArea value falls back to FamilyHouses.None, and only values
			// above zero are kept.
			var households = matchData.AnimationEntities.Map.Children.Where
				(a => a.GetAttribute(IronAttributes.HomeArea).Value.GetValueOrDefault(global::IronCanis.data.FamilyHouses.None) > 0);

			PrefabFlavorContext banner = new PrefabFlavorContext().WithFlavors(new string[] {"IntroBanner"});

			foreach (EntityComponent home in households)
			{
				// If the area has no Index, -1 is passed to the anchor lookup.
				SubscriptionProvider component = lookup.GetAndInstantiateEffectWithComponent<SubscriptionProvider>(banner, ae.GetAreaPlayerBannerAnchor(home.GetAttribute(IronAttributes.Index).Value ?? (global::IronCanis.data.IronNodeIndex) (-1)));

				// SingleOrDefault returns null when no player has this house and throws when more
				// than one does.
				EntityComponent player = matchData.AnimationEntities.AllPlayers().SingleOrDefault(a => a.GetAttribute(IronAttributes.House).Value.Value == home.GetAttribute(IronAttributes.HomeArea).Value.Value);
				if (player == null)
				{
					showGenericErrorPrompt();
					yield break;
				}

				// The banner receives data built from player.Clone() instead of the animation
				// entity itself.
				component.Data = new DataComposition(player.Clone());
			}

			CameraControlProvider cameraController = Finder.FindOrThrow<CameraControlProvider>();
			Animator cartAnimator = cameraController.DollyCartPanAnimator;
			Cinemachine.CinemachineVirtualCamera vCam = cameraController.PanVCam;
			vCam.gameObject.SetActive(true);
			cartAnimator.SetTrigger("PanDown");
			// Lets the animator consume the trigger before the state is read.
			yield return null;
			// Polls layer 0 each frame until the animator is out of any transition and the current
			// state's normalizedTime has reached 1, meaning one full play of the state.
			while (cartAnimator.IsInTransition(0) || cartAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}

			vCam.gameObject.SetActive(false);
		}

		private void showGenericErrorPrompt()
		{
			// The OK button forfeits first when the match is online, then marks the game over and
			// sets LeavingPlaymat on every kind of match.
			PromptButton buttonData = new PromptButton("generic.ok",() =>
			{
				IronBaseMatch match = Finder.FindOrThrow<IronBaseMatch>();
				if (match is IronOnlineMatch onlineMatch)
					onlineMatch.Forfeit();

				match.MatchData.SetGameOver();
				match.LeavingPlaymat = true;
			});
			GenericPromptData promptData = new GenericPromptData("match.prompt.genericError", buttonData);
			GenericPrompt currentPrompt = new GenericPrompt(new DataComposition(promptData), new string[] {"GenericPrompt"});
			// The prompt is only displayed here. The caller yields break right after, so nothing
			// waits for the button.
			CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, currentPrompt));
		}

		public override bool Blocking { get { return true; } }
	}
}
