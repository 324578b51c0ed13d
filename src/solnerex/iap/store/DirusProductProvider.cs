using System.Collections.Generic;
using System.Text.Json;
using Canis.attributes;
using Canis.utils.ids;
using solnerex.core.iap;
using solnerex.core.match;
using UnityEngine;

namespace solnerex.iap.store
{
	/// <summary>
	/// Products from a catalog in the commerce backend's form: a JSON list of entries, each an
	/// archetype id and attribute values named by their definition key. Attributes the game does not
	/// define are skipped.
	/// </summary>
	public class DirusProductProvider : MonoBehaviour, IIAPProductProvider
	{
		public Dictionary<ArchetypeID, EntityComponent> Lookup { get; } = new Dictionary<ArchetypeID, EntityComponent>();

		public List<IAPProduct> LoadProducts(string catalog)
		{
			Lookup.Clear();
			var products = new List<IAPProduct>();
			foreach (JsonElement entry in JsonDocument.Parse(catalog).RootElement.EnumerateArray())
			{
				var id = new ArchetypeID(entry.GetProperty("archetypeID").GetString());
				var attributes = new MutableAttributes();
				foreach (JsonElement value in entry.GetProperty("attributes").EnumerateArray())
				{
					AttributeDefinition definition = AttributeDefinitions.Find(value.GetProperty("name").GetInt32());
					if (definition != null)
					{
						IAttribute attribute = definition.CreateEmpty();
						attribute.Assign(value.GetProperty("value").Deserialize(definition.GetType().GetGenericArguments()[0]));
						attributes.Set(attribute);
					}
				}
				Lookup[id] = new EntityComponent(new EntityID(id.ToString()), null, attributes);
				products.Add(new IAPProduct { ArchetypeID = id });
			}
			return products;
		}
	}
}
