/*
 * Contracts for loading DbItem-derived items. The attribute manager lists all attribute
 * definitions, lists the default ones, or finds one by name. The generic provider adds to this
 * lookups by key value, full loads, a collection keyed by a chosen attribute, and filtered loads.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item {
	public interface IDbAttributeManager {
		List<DbAttributeDefinition> GetAllAttributeDefinitions();
		List<DbAttributeDefinition> GetDefaultAttributeDefinitions();
		DbAttributeDefinition GetAttributeDefinition(string name_id);
	}


	public interface IDbItemProvider<TDbItem> : IDbAttributeManager where TDbItem : DbItem {
		TDbItem GetItem(object keyValue, List<DbAttributeDefinition> attributesToLoad);
		TDbItem GetItem(object keyValue);
		
		IList<TDbItem> GetAllItems();
		DbItemCollection<TDbItem> GetAllKeyedItems(DbAttributeDefinition keyAttribute);

		/// <summary>
		/// These filtered loads use the default attribute definitions, while the GetItems overloads
		/// below take the set of attributes to load from the caller.
		/// </summary>
		IList<TDbItem> GetItemsDefaultAttributes(List<DbFilterAttribute> filter);
		IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter);
		
		IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, IList<DbFilterAttribute> filter);
		IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter);
		IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad);
	}
}
