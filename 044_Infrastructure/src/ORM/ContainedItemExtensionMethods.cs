/*
 * Finds the single contained item of an exact type that belongs to a relation attribute, reachable
 * as an extension on the item or on the relation definition. Both forward to one shared search.
 */
using System;

namespace Infrastructure.ORM
{
	using System.Data.Common;
	using System.Linq;

	using Infrastructure.Extensions;
	using Infrastructure.ORM.Attribute;
	using Infrastructure.ORM.Relations;

	public static class ContainedItemExtensionMethods {
		public static bool TryGetContainedItem<TMap>(this DbParametricItem fromObject, DbRelationAttributeDefinition def, out TMap mapObject) where TMap : DbParametricItem {

			return TryGetMapObjectFromRelationDef(def, fromObject, out mapObject);
		}

		public static bool TryGetMapValue<TMap>(this DbRelationAttributeDefinition def, DbParametricItem forItem, out TMap mapObject) where TMap : DbParametricItem {

			return TryGetMapObjectFromRelationDef(def, forItem, out mapObject);
		}

		private static bool TryGetMapObjectFromRelationDef<TMap>(DbRelationAttributeDefinition def, DbParametricItem fromObject, out TMap mapObject) where TMap : DbParametricItem
		{
			// A null definition or item returns false without searching.
			if(def == null || fromObject == null) {
				mapObject = null;
				return false;
			}
			// An entry matches when the definition's StringId starts with the entry key's StringId
			// (ordinal, case-sensitive), its item is non-null and its runtime type is exactly
			// TMap, so subclasses of TMap are not matched.
			var resultingDbParamItem =
				fromObject.GetContainedItems()
					.Where(
						ci => (def.StringId.StartsWith(ci.Item1.StringId, StringComparison.Ordinal)) && ci.Item2 != null 
                            && ci.Item2.GetType() == typeof(TMap))
					.Select(x => x.Item2).OnlyOrDefault();

			if(resultingDbParamItem != null)
            {
                mapObject = (TMap) resultingDbParamItem;
                return true;
            }

            {
                mapObject = default(TMap);
                return false;
            }
		}
	}
}
