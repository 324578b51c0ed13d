using Canis.utils.localization;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// One step of a selection offer: what kind of choice it is, its prompt, where it sits in the
	/// offer, and whether the player may move on or back from it.
	/// </summary>
	public interface ISelectionNode
	{
		string Kind { get; }

		LocalizableTextVariables Prompt { get; }

		ISelectionNode Parent { get; }

		ISelectionRoot Root { get; }

		bool MayAdvance { get; }

		bool MayCancel { get; }

		/// <summary>
		/// Makes the node current: its picks are cleared, then it runs its own entry step.
		/// </summary>
		void Enter(bool fromCancel);

		/// <summary>
		/// The node the offer moves to from this one, or null past the last.
		/// </summary>
		ISelectionNode NodeToAdvanceTo();
	}
}
