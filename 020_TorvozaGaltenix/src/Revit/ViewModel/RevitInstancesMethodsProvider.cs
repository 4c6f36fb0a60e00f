/*
 * Places and removes Revit family instances for occurrence sync, always through the document held
 * by the IRevitCommandData given to the constructor. AddExternalInstance checks the room and
 * article and activates the symbol if needed. It then creates count non-structural instances on
 * the room's level, hosted by the room, at the room's location point with Z set to 0.
 * DeleteExternalInstance deletes one instance by its element id. Null room or article arguments
 * throw; other failures come back as a false result, with a localized error text when adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class RevitInstancesMethodsProvider : IModelInstancesMethodsProvider<RevitInstance, RevitArticle, RevitSpatialElement>,
		IDeleteModelInstancesHelper<RevitInstance>
	{
		/// <summary>
		/// Its Document is the target of every create, delete and level lookup in this class.
		/// </summary>
		private readonly IRevitCommandData data;


		public RevitInstancesMethodsProvider(IRevitCommandData data)
		{
			this.data = data;
		}

		#region IModelInstancesMethodProvider implementation
		public bool AddExternalInstance(RevitSpatialElement room, RevitArticle article, int count, out IEnumerable<RevitInstance> addedInstances, out string errorDescription)
		{
			#region Test if parameters are valid, return if not
			if (room == null)
			{
				throw new ArgumentNullException("room");
			}
			if (article == null)
			{
				throw new ArgumentNullException("article");
			}

			var roomObject = room.RevitElement;
			// A room without a location gives no insertion point, so it is rejected before any
			// instance is made; Location is later cast to LocationPoint.
			if (roomObject == null || roomObject.Location == null)
			{
				errorDescription = Language.Language.GetLang("LANG_CANNOT_FIND_THE_ROOM");
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
			}

			var parentSymbol = article.RevitElement as FamilySymbol;
			if (parentSymbol == null || parentSymbol.Family == null)
			{
				errorDescription = Language.Language.GetLang("LANG_THE_ELEMENT_TYPE_IS_NOT_A_SYMBOL");
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
			}

			// Only one-level-based families pass, as the NewFamilyInstance call below places each
			// instance with a host element and a level.
			if (parentSymbol.Family.FamilyPlacementType != FamilyPlacementType.OneLevelBased)
			{
				errorDescription = Language.Language.GetLang("LANG_THE_FAMILY_IS_NOT_LEVEL_BASED");
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
			}
			#endregion

			//activates family if needed
			if (!parentSymbol.IsActive)
			{
				// A symbol must be active before Revit will place instances of it.
				parentSymbol.Activate();
			}

			// The cast assumes the room's LevelId refers to a Level element.
			var level = (Level)data.Document.GetElement(roomObject.LevelId);
			var insertionPoint = CalculateInsertingPoint(roomObject);

			var errorSet = false;
			var instances = new List<RevitInstance>();
			// Every iteration uses the same point, so a count of 3 gives three instances at one
			// spot; a count of 0 or less places nothing and returns true with an empty list.
			for (var i = 0; i < count; i++) {
				FamilyInstance fi;
				try	{
					//Create instance
					fi = data.Document.Create.NewFamilyInstance(insertionPoint, parentSymbol, roomObject, level, StructuralType.NonStructural);
				} catch (Autodesk.Revit.Exceptions.ArgumentException) {
					// A Revit ArgumentException skips only this instance; the loop goes on and the
					// failure is recorded.
					fi = null;
				}

				if (fi != null) {
					instances.Add(new RevitInstance(fi));
				} else {
					errorSet = true;
				}
			}

			// Instances that were placed are returned even when another one failed and the method
			// returns false.
			addedInstances = instances;

			//Return result
			errorDescription = errorSet ? Language.Language.GetLang("LANG_NOT_ALL_INSTANCES_HAVE_BEEN_PLACED_TO_THE_MODEL") : string.Empty;
			return !errorSet;
		}
		#endregion

		#region IDeleteModelInstancesHelper implementation
		public bool DeleteExternalInstance(RevitInstance instanceToBeDeleted)
		{
			var revitElement = instanceToBeDeleted.RevitElement;
			// An instance with no Revit element counts as deleted and returns true.
			if (revitElement != null) {
				var id = revitElement.Id;
				ICollection<ElementId> deletedItems;
				try {
					//Delete from model
					deletedItems = data.Document.Delete(id);
				} catch (Exception) {
					return false;
				}
				// Success needs the deleted ids to include this element's own id; any exception
				// from Delete gives false.
				return deletedItems != null && deletedItems.Contains(id);
			}
			return true;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Calculates insertion point for given room.
		/// </summary>
		private static XYZ CalculateInsertingPoint(SpatialElement roomInModel)
		{
			if (roomInModel == null)
			{
				throw new ArgumentNullException("roomInModel");
			}

			// The cast assumes a point location; Z is forced to 0, so a room point (10, 5, 3)
			// becomes (10, 5, 0).
			var roomPosition = ((LocationPoint)roomInModel.Location).Point;
			var insertionPosition = new XYZ(roomPosition.X, roomPosition.Y, 0);

			return insertionPosition;
		}
		#endregion
	}
}
