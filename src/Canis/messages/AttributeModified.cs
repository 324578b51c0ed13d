using Canis.attributes;
using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// An attribute of an entity took a new value.
	/// </summary>
	public class AttributeModified : GameMessage
	{
		public EntityID EntityID;
		public IAttribute Attribute;
	}
}
