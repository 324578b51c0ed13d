/*
 * An internal enum of game phases, numbered in declaration order from Westeros at 0.
 */
namespace cutscenes
{
	enum Phases
	{
		Westeros = 0, Planning, Action, PostActionPhase
	}
}
