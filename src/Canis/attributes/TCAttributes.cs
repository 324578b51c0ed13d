using Canis.utils.localization;

namespace Canis.attributes
{
	/// <summary>
	/// The attribute definitions every game of the framework has.
	/// </summary>
	public static class TCAttributes
	{
		public static readonly AttributeDefinition<LocalizableText> Name = new AttributeDefinition<LocalizableText>(1, nameof(Name));
		public static readonly AttributeDefinition<bool?> IsAIPlayer = new AttributeDefinition<bool?>(2, nameof(IsAIPlayer));
		public static readonly AttributeDefinition<int?> OnTurn = new AttributeDefinition<int?>(3, nameof(OnTurn));
	}
}
