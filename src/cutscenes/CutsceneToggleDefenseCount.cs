/*
 * A cut-scene action that, on its command's first step, finds AreaEntities, takes the entity for
 * the configured node index and sets that entity's Animator bool RegionStrengthON to the show
 * flag.
 */
namespace cutscenes
{
	using System.Collections;
	using System.Collections.Generic;
	using Canis;
	using Canis.actions;
	using Canis.messages;
	using solnerex.core.commands;
	using solnerex.core.match.view;
	using gamelib.match.entities;
	using IronCanis.data;
	using iron.match.commands;
	using iron.match.data;
	using iron.match.data.composition;
	using iron.match.entities;
	using IronCanis.providers;
	using UnityEngine;
	using UnityEngine.UI;

	public class CutsceneToggleDefenseCount : CutSceneAction
	{
		[SerializeField]
		private IronNodeIndex index = IronNodeIndex.None;

		[SerializeField]
		private bool show;

		/// <summary>
		/// Hashed once for all instances, so SetBool does not look up the string each time.
		/// </summary>
		private static readonly int RegionStrengthOn = Animator.StringToHash("RegionStrengthON");

		public override IronMatchCommand Play()
		{
			return new IronExecuteEnumerator(this.play());
		}

		private IEnumerator play()
		{
			var areaEntities = solnerex.core.Finder.FindOrThrow<AreaEntities>();
			areaEntities.GetAreaEntity(this.index).GetComponent<Animator>().SetBool(RegionStrengthOn, this.show);

			yield break;
        }
	}
}
