/*
 * Keeps a map between ArchiCAD object items and the modelled projections built from them, and
 * serves it through both an item-type view and an instance view. Storing an item through either
 * interface reuses the projection already recorded for an equal item, so both interfaces hand out
 * the same instance and its type. Resolving looks the item back up from the projection.
 */
using AddIns;
using Torvoza.Galtenix.ArchiCAD.Classes;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Torvoza.Galtenix.ArchiCAD.Repositories {

	public class ModelledItemsRepository : Addins.Repositories.IRepository<ACObjectItem, ModelledItem>, Addins.Repositories.IRepository<ACObjectItem, ModelledInstance> {

		ModelledItem Addins.Repositories.IRepository<ACObjectItem, ModelledItem>.Store (ACObjectItem item) {

			// Linear scan over the map values using object.Equals, so each lookup grows with the
			// number of stored items.
			var existing = sources
				.Where(entry => object.Equals(entry.Value, item))
				.Select(entry => entry.Key)
				;
			ModelledInstance result = existing.FirstOrDefault ();
			if (result == null) {
				result = CreateProjection(item);
				sources.Add (result, item);
			}
			return result.Type;
		}

		ACObjectItem Addins.Repositories.IRepository<ACObjectItem, ModelledItem>.Resolve (ModelledItem itemRead)
			=> sources.Where(entry => object.Equals(entry.Key.Type, itemRead)).Select(entry => entry.Value).First();

		ModelledInstance Addins.Repositories.IRepository<ACObjectItem, ModelledInstance>.Store (ACObjectItem item) {

			var existing = sources
				.Where(entry => object.Equals(entry.Value, item))
				.Select(entry => entry.Key)
				;
			ModelledInstance result = existing.FirstOrDefault ();
			if (result == null) {
				result = CreateProjection(item);
				sources.Add (result, item);
			}
			return result;
		}

		ACObjectItem Addins.Repositories.IRepository<ACObjectItem, ModelledInstance>.Resolve (ModelledInstance projection)
			=> sources[projection];

		/// <summary>
		/// Each projection gets its own document built from empty strings. The instance and its
		/// type both carry the item's Id, and the label serves as both name and family name.
		/// </summary>
		private static ModelledInstance CreateProjection (ACObjectItem item) {

			var document = new Document(string.Empty, false, string.Empty);
			var type = new ModelledItem (new ModelledItem.Core {
				UniqueId             = item.Id,
				Name                 = item.Label,
				IsOneLevelBasedFamily= false,
				FamilyName           = item.Label,
				CategoryName = item.CategoryName ,
			}, document);

			var instance = new ModelledInstance (item.Id, type, document);

			return instance;

		}

		private readonly IDictionary<ModelledInstance, ACObjectItem> sources = new Dictionary<ModelledInstance, ACObjectItem>();
	}

}
