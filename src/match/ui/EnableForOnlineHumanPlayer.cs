using Canis;
using Canis.attributes;
using solnerex.core;
using solnerex.core.data.components;
using solnerex.core.match;
using IronCanis;

namespace iron.match.ui
{
	/// <summary>
	/// Enables a Gameobject in the Hierarchy(and all its children) only if this is an online game against a human opponent.
	/// </summary>
	public class EnableForOnlineHumanPlayer : Subscriber<EntityComponent>
	{
		protected override void modelChanged()
		{
			// A missing model or a null attribute counts as AI, which hides the object.
			bool isAI = model
				                ?.GetAttribute<bool?>(TCAttributes.IsAIPlayer)
				                .Value ?? true;

			// This only ever deactivates; nothing here turns the object back on once it is hidden.
			if (!Finder.FindOrThrow<IronBaseMatch>().IsOnline || isAI)
				gameObject.SetActive(false);
		}
	}
}
