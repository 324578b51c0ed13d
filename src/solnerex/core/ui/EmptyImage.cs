using UnityEngine.UI;

namespace solnerex.core.ui
{
	/// <summary>
	/// A graphic that draws nothing: it only catches pointer input over its area.
	/// </summary>
	public class EmptyImage : Graphic
	{
	}
}
