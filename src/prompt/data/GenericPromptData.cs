/*
 * Versioned data for a generic prompt: body text plus a button list copied from the params array,
 * marked dirty once constructed.
 */
using System.Collections.Generic;
using System.Linq;
using solnerex.core.data.composition;

namespace iron.prompt.data
{
    public class GenericPromptData : VersionedDataComponent
    {
	    public readonly string Body;
	    public readonly List<PromptButton> PromptButtons;

	    public GenericPromptData(string body, params PromptButton[] promptButtons)
	    {
		    Body = body;
		    PromptButtons = promptButtons.ToList();
		    markDirty();
	    }
    }
}
