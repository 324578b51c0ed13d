using solnerex.core.match;
using iron.match.components;
using UnityEngine;
using Utils;

namespace iron.match.renderers.area
{
	//Renders tokens representing the power tokens in a region.
	public class AreaPowerRenderer : AreaTokenRenderer
	{
		/// <summary>
		/// Token count follows the area's power count.
		/// </summary>
		protected override int tokenCount => model.PowerCount;
	}
}
