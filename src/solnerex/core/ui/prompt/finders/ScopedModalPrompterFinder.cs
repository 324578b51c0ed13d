using System.Linq;
using solnerex.core.ui.prompt.prompters;

namespace solnerex.core.ui.prompt.finders
{
	/// <summary>
	/// Finds the live prompter that handles a scope, or null.
	/// </summary>
	public static class ScopedModalPrompterFinder<TScope>
	{
		public static IScopedModalPrompter<TScope> FindPrompterForScope(TScope scope)
		{
			return UnityEngine.Object.AllLiveComponents().OfType<IScopedModalPrompter<TScope>>().FirstOrDefault(p => p.HandlesScope(scope));
		}
	}
}
