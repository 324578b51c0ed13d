/*
 * Subclasses decide when the node is satisfied and what its response is. It names no next node, so
 * advancing from it makes the root send, and the root's getResponses collects its Response by
 * walking up the parents.
 */
using Canis.utils.localization;
using Networking.selection.targetinformation;
using Networking.selection.targetresponse;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// A node that refines a choice with one target information; it may advance once satisfied, and
	/// its response joins the root's response.
	/// </summary>
	public abstract class TargetInfoNode : SelectionNode
	{
		protected readonly ISelectionNodeFactory factory;
		private readonly bool mayCancel;
		private readonly string kind;

		/// <summary>
		/// A null prompt falls back to the target information's own prompt.
		/// </summary>
		protected TargetInfoNode(ISelectionNodeFactory factory, TargetInformation targetInformation, bool mayCancel,
			ISelectionRoot root, ISelectionNode parent, LocalizableTextVariables prompt, string kind)
			: base(root, parent, prompt ?? targetInformation.Prompt)
		{
			this.factory = factory;
			this.mayCancel = mayCancel;
			this.kind = kind;
		}

		public override string Kind => kind;

		public override bool MayAdvance => satisfied;

		public override bool MayCancel => mayCancel;

		protected abstract bool satisfied { get; }

		public override ISelectionNode NodeToAdvanceTo()
		{
			// Null makes RootSelection.Advance send the response from this node.
			return null;
		}

		/// <summary>
		/// Sealed so subclasses only see the parameterless enter, which runs after
		/// SelectionNode.Enter has cleared state.
		/// </summary>
		protected sealed override void enter(bool fromCancel)
		{
			enter();
		}

		protected virtual void enter()
		{
		}

		public TargetResponse Response => getResponse();

		protected abstract TargetResponse getResponse();
	}
}
