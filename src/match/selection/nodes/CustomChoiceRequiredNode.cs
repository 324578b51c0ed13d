/*
 * Keeps the index of the player's pick among the request's choices, with -1 meaning none, and
 * turns it into a CustomChoice carrying that choice's id, or null. Picks come either by index or
 * by id, and an id maps to the position of the first choice with it. A forced request can't be
 * cancelled and can't advance until something is picked. An unforced one may advance empty, which
 * sends null. The node never leads on to a further node.
 */
using System.Collections.Generic;
using Canis.utils.ids;
using Canis.utils.localization;
using solnerex.core;
using solnerex.core.match.selection;
using solnerex.core.match.selection.filtering;
using Networking.selection.messages;
using Networking.selection.messages.outgoing;

namespace iron.match.selection.nodes {
/// <summary>
/// Root node where the player picks one of the message's named choices, by index or by id. The
/// response carries the id picked.
/// </summary>
public class CustomChoiceRequiredNode : RootSelection, ISingleIntegerChoice {
	private readonly CustomChoiceRequired message;
	private int selection = -1;

	public CustomChoiceRequiredNode(CustomChoiceRequired message, ISelectionNodeFactory factory) : base(message, factory) {
		this.message = message;
	}

	public List<LocalizableText> Choices => message.Choices;

	public EntityID SourceEntity => message.SourceEntity;

	public override int Counter => message.Counter;

	protected override string GetKind() => message.Kind ?? message.TargetType;

	public override bool MayAdvance => !message.Forced || selection != -1;

	public override bool MayCancel => !message.Forced;

	public override ISelectionNode NodeToAdvanceTo() => null;

	protected override bool hasClearableState => selection != -1;

	protected override void clearState() {
		selection = -1;
	}

	/// <summary>
	/// The index of the choice with that id; -1 when there is none.
	/// </summary>
	public int GetSelectionInt(string choiceID) {
		return Choices.FindIndex(choice => choice.ID == choiceID);
	}

	public bool IsSelectable(int choice) {
		return choice >= 0 && choice < Choices.Count;
	}

	public bool IsSelectable(string choiceID, bool checkFilter = false) {
		int choice = GetSelectionInt(choiceID);
		// With checkFilter set, a live selection filter in the scene may reject the index first;
		// an unknown id gives -1, which then fails the range check.
		if (checkFilter && Finder.TryFind(out ISelectionFilter filter) && !filter.CheckValid(choice)) {
			return false;
		}
		return IsSelectable(choice);
	}

	public void Select(int choice) {
		if (!IsSelectable(choice)) {
			// An id that is not among the choices maps to -1 and ends up here.
			throw new System.InvalidOperationException($"Choice {choice} is not selectable!");
		}
		selection = choice;
	}

	public void Select(string choiceID) {
		Select(GetSelectionInt(choiceID));
	}

	protected override object getResponseMessage(bool cancelled) {
		// Cancelling sends a null id even when a pick was made.
		return new CustomChoice(message, cancelled || selection == -1 ? null : Choices[selection].ID);
	}
}
}
