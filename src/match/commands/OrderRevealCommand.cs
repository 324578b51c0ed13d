/*
 * Plays every step of the order-reveal sequence, then, except in tutorials, pans the camera up
 * over the areas and ports holding the played orders. The camera is first snapped back to the
 * ground and both virtual cameras are enabled. Once blending stops, a PlayEffectOnCameraPosition
 * on each order's area or port is loaded and the PanUp clip is played to its end. The pan camera
 * is then switched off, the effects are unloaded, and PanDown is triggered without waiting for it.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using iron.camera;
using IronCanis.match;
using IronCanis.data.causes;
using IronCanis.data.attributes;
using IronCanis.data;
using IronCanis.match.causes;
using iron.match.entities;
using iron.match.renderers;
using iron.match.sequences;
using UnityEngine;

namespace iron.match.commands {
	public class OrderRevealCommand : IronSequenceCommand {
		/// <summary>
		/// Hashed once so the animator calls below skip string lookups.
		/// </summary>
		private static readonly int PanUp = Animator.StringToHash("PanUp");
		private static readonly int PanDown = Animator.StringToHash("PanDown");
		private static readonly int PanDownImmediate = Animator.StringToHash("PanDownImmediate");

		public override bool Blocking {
			get { return true; }
		}

		[SequenceCommandConstructor("OrderReveal")]
		public OrderRevealCommand(Canis.utils.ids.SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) {}

		protected override IEnumerator executeSequence() {
			foreach (var stepVisualizer in sequence) {
				while (stepVisualizer.MoveNext()) {
					yield return stepVisualizer.Current;
				}
			}

			var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
			if (ironMatch.Match.IsTutorial) {
				yield break;
			}

			var orders = GetAttribute<Canis.utils.ids.EntityID[]>(IronAttributes.PlayedOrders).Value;
			var cameraControlProvider = Finder.FindOrThrow<CameraControlProvider>();
			var cartAnimator = cameraControlProvider.DollyCartPanAnimator;
			var vCam = cameraControlProvider.PanVCam;
			var animationEntities = ironMatch.MatchData.AnimationEntities;
			var areaEntities = Finder.FindOrThrow<AreaEntities>();

			// reset our cam to the ground
			cartAnimator.SetTrigger(PanDownImmediate);
			// Lets the animator consume the trigger before the state is read.
			yield return null;
			// Waits on layer 0 until no transition runs and the current state has played through
			// once, with normalizedTime at 1 or more.
			while (cartAnimator.IsInTransition(0) || cartAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
				yield return null;
			}

			// enable the main cam to get rid of the curtain
			cameraControlProvider.MainVCam.gameObject.SetActive(true);
			yield return null;

			// position and look at the area/port
			vCam.gameObject.SetActive(true);
			yield return null;

			// wait for the camera to stop blending
			while (cameraControlProvider.Brain.IsBlending) {
				yield return null;
			}

			var cameraPositionEffects = new List<PlayEffectOnCameraPosition>();

			foreach (var order in orders) {
				// An order's parent is an area or a port; for a port, its parent area supplies the
				// index while isOnPort still selects the port transform.
				var orderComponent = animationEntities[order].Parent;
				var isOnPort = (orderComponent.GetAttribute(IronAttributes.IronType).Value == IronTypes.Port);
				if (isOnPort) {
					orderComponent = orderComponent.Parent;
				}

				// A missing index becomes Invalid, and that order gets no camera effect.
				var areaIndex = orderComponent.GetAttribute(IronAttributes.Index).Value ?? IronNodeIndex.Invalid;
				if (areaIndex != IronNodeIndex.Invalid) {
					Transform cameraPositionTransform = null;
					if (isOnPort) {
						cameraPositionTransform = areaEntities.GetPortTransform(areaIndex);
					} else {
						cameraPositionTransform = areaEntities.GetAreaTransform(areaIndex);
					}

					var component = cameraPositionTransform.GetComponentInChildren<PlayEffectOnCameraPosition>();
					component.LoadTrigger();
					cameraPositionEffects.Add(component);
				}
			}

			// pan up to the orders on the territories or ports
			cartAnimator.Play(PanUp, -1, 0);
			yield return null;
			while (cartAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
				yield return null;
			}

			// reset branch camera
			vCam.gameObject.SetActive(false);
			yield return null;

			// release location effects
			foreach (var se in cameraPositionEffects) {
				if (se != null) {
					se.UnloadTrigger();
				}
			}

			cartAnimator.SetTrigger(PanDown);
		}
	}
}
