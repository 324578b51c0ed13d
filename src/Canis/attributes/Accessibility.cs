namespace Canis.attributes
{
	/// <summary>
	/// Which of a set's attributes a copy takes.
	/// </summary>
	public enum Accessibility
	{
		AccessAll
	}
}
