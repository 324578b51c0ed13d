using Canis.utils.localization;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// Base of every node: its place in the offer, its prompt, and the picks it clears each time it
	/// is entered.
	/// </summary>
	public abstract class SelectionNode : ISelectionNode
	{
		protected SelectionNode(ISelectionRoot root, ISelectionNode parent, LocalizableTextVariables prompt)
		{
			Root = root;
			Parent = parent;
			Prompt = prompt;
		}

		public abstract string Kind { get; }

		public LocalizableTextVariables Prompt { get; }

		public ISelectionNode Parent { get; }

		public virtual ISelectionRoot Root { get; }

		public abstract bool MayAdvance { get; }

		public virtual bool MayCancel => false;

		/// <summary>
		/// The node the offer moves to from here; null when the offer is complete.
		/// </summary>
		public abstract ISelectionNode NodeToAdvanceTo();

		protected abstract bool hasClearableState { get; }

		protected abstract void clearState();

		/// <summary>
		/// Entering always clears, so a node's Version is 1 when it is first seen and views that
		/// cache the version recompute on each entry.
		/// </summary>
		public virtual void Enter(bool fromCancel)
		{
			clearState();
			enter(fromCancel);
		}

		protected virtual void enter(bool fromCancel)
		{
		}
	}
}
