namespace iron.ui.animations
{
	/// <summary>
	/// The main menu's animator: the states it can be put in (saved by name to reopen a menu).
	/// </summary>
	public class MenuAnimationController
	{
		public enum MainMenuAnimatorState
		{
			TutorialOn,
			CampaignOn,
		}
	}
}
