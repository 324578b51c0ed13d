/*
 * Per-call display options for a prompt; the modal background and scope-based input layering both
 * default to on.
 */
namespace iron.client.prompt
{
	public class IronPromptDisplayData
	{
		public readonly bool ShowModalBG;
		
		public readonly bool SyncInputLayerToScope;
		
		public IronPromptDisplayData(bool showModalBG = true, bool syncInputLayerToScope = true)
		{
			ShowModalBG = showModalBG;
			SyncInputLayerToScope = syncInputLayerToScope;
		}
	}
}
