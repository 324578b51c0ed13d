/*
 * Runs the "WesterosCardPresent" sequence. The constructor finds the ActiveWesterosCard value
 * among the sequence's attribute changes. Execution first steps every sub-command in order, then
 * starts the card draw and waits until its animation-in finishes. Only when the found value is
 * above zero does it then wait for any input.
 */
using System.Collections;
using System.Collections.Generic;

using Canis.utils.ids;

using IronCanis.data.attributes;
using iron.match.commands;
using iron.match.sequences;
using iron.match.animation;

using solnerex.core;
using solnerex.core.match.commands;

using Finder = solnerex.core.Finder;

namespace gamelib.match.commands
{
	public class WesterosCardPresentSequence : IronSequenceCommand
	{
		private int value = 0;


		[SequenceCommandConstructor("WesterosCardPresent")]
		public WesterosCardPresentSequence(SequenceID id, string name, IList<solnerex.core.commands.Command> sequence) : base(id, name, sequence)
		{
			foreach (solnerex.core.commands.Command command in sequence)
			{
				// When several commands modify ActiveWesterosCard, the last one's value wins.
				if (command is AttributeModifiedCommand modifiedCommand && modifiedCommand.Attribute.Name == IronAttributes.ActiveWesterosCard.Key)
				{
					value = (int) modifiedCommand.Attribute.Value;
				}
			}
		}


		protected override IEnumerator executeSequence()
		{
			foreach (solnerex.core.commands.Command seq in sequence)
			{
				while (seq.MoveNext())
				{
					yield return seq.Current;
				}
			}

			WesterosCards card = Finder.FindOrThrow<WesterosCards>();
			card.SetCardDraw();
			while (card.IsAnimatingIn)
			{
				yield return null;
			}

			// With no matching command, value stays 0 and the input wait is skipped.
			if (value > 0)
			{
				WaitForAnyInput waitForAnyInput = new WaitForAnyInput(true);
				while (waitForAnyInput.MoveNext())
					yield return waitForAnyInput.Current;
			}
		}


		public override bool Blocking
		{
			get { return true; }
		}
	}
}
