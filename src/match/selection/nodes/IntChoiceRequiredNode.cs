using solnerex.core.match.selection;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;

namespace iron.match.selection.nodes {
/// <summary>
/// Root node where the player picks a number from MinAmount to MaxAmount; the last number picked
/// is the response. The dialogs keep the number in range.
/// </summary>
public class IntChoiceRequiredNode : RootSelection, ISingleIntegerChoice {
	private readonly IntChoiceRequired message;
	private int? selection;

	public IntChoiceRequiredNode(IntChoiceRequired message, ISelectionNodeFactory factory) : base(message, factory) {
		this.message = message;
	}

	public int MinAmount => message.MinAmount;

	public int MaxAmount => message.MaxAmount;

	public override int Counter => message.Counter;

	protected override string GetKind() => message.Kind ?? message.TargetType;

	public override bool MayAdvance => selection != null;

	public override bool MayCancel => !message.Forced;

	public override ISelectionNode NodeToAdvanceTo() => null;

	protected override bool hasClearableState => selection != null;

	protected override void clearState() {
		selection = null;
	}

	public void Select(int choice) {
		selection = choice;
	}

	protected override object getResponseMessage(bool cancelled) {
		return new IntChoice(message, cancelled ? MinAmount : selection ?? MinAmount);
	}
}
}
