using Canis.attributes;
using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// Gives an added entity its name and attributes.
	/// </summary>
	public class EntityIntroduced : GameMessage
	{
		public EntityID EntityID;
		public string EntityName;
		public ReadOnlyAttributes AttributeMap;
	}
}
