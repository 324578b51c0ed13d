using Canis.attributes;
using Canis.utils.localization;
using solnerex.core.data.composition;

namespace solnerex.core.match.data
{
	/// <summary>
	/// The name of an entity, beside it in its composition.
	/// </summary>
	public class NameData : DataComponent
	{
		private readonly ReadOnlyAttribute<LocalizableText> name;

		public NameData(ReadOnlyAttribute<LocalizableText> name)
		{
			this.name = name;
		}
	}
}
