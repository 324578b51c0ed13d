/*
 * Selection visuals contract; implementers also receive pointer enter and exit events through
 * EventSystem interfaces.
 */
using UnityEngine.EventSystems;

namespace gamelib.match.selection
{
	public interface ISelectionEntity : IPointerEnterHandler, IPointerExitHandler
	{
		void cacheAnimationHashes ();
		void highlight (bool on);
		void select (bool on);
		void hint (bool on);
		void focus ();
	}
}
