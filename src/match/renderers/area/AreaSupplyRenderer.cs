namespace iron.match.renderers.area
{
	//Renders tokens representing the supply tokens in a region.
	public class AreaSupplyRenderer : AreaTokenRenderer
	{
		/// <summary>
		/// Token count follows the area's supply count.
		/// </summary>
		protected override int tokenCount => model.SupplyCount;
	}
}
