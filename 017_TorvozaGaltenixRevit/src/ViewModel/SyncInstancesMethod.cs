/*
 * Places and removes Revit family instances for the generic instance-sync base class, acting on
 * the document held by the command data. DeleteExternalInstance reports success only when Revit
 * confirms that the element was removed. AddExternalInstance places the requested number of copies
 * of an article's family symbol at a room's location point, on that room's level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class SyncInstancesMethod : 
	    SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement>
	{
		/// <summary>
		/// Supplies the document that every delete and create call acts on, and is handed to each
		/// new RevitInstance.
		/// </summary>
		private readonly IRevitCommandData data;

	    #region Constructors

		public SyncInstancesMethod(SyncManagerBase<RevitInstance, RoomArticleOccurrence> syncManager, IRevitCommandData data)
			: base(syncManager)
        {
            this.data = data;
        }

		#endregion //Constructors
		
		#region Private methods

		protected override bool DeleteExternalInstance(RevitInstance instanceToBeDeleted)
		{
			FamilyInstance instanceInstance = instanceToBeDeleted.RevitElement;
			if (instanceInstance != null)
			{
				ElementId id = instanceInstance.Id;
				ICollection<ElementId> deletedIds;
				// Any exception from Delete becomes a false result instead of reaching the caller.
				try
				{
					deletedIds = data.Document.Delete(id);
				}
				catch (Exception)
				{
					return false;
				}
				
				// Delete can also remove dependent elements, so success is judged by whether the
				// target id is among the returned ids.
				if (deletedIds != null && deletedIds.Contains(id))
				{
					return true;
				}
			}
			return false;
		}

		protected override bool AddExternalInstance(RevitSpatialElement room, RevitArticle article, int count,
			out IEnumerable<RevitInstance> addedInstances, out string errorDescription)
		{
			if (room == null)
				throw new ArgumentNullException("room");
			if (article == null)
				throw new ArgumentNullException("article");

			if (room.RevitElement == null || room.RevitElement == null || room.RevitElement.Location == null)
			{
				errorDescription = "Can't find the room where the items have to be placed.";
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
			}

			LocationPoint loc = (LocationPoint)room.RevitElement.Location;
			XYZ point = loc.Point;

			if (article.RevitElement == null || article.RevitElement.Family == null)
			{
				errorDescription = "Can't find the family symbol of the items that has to be added to the model.";
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
			}

			// Only one-level-based families can be placed from a point and a level, so other
			// placement types are rejected with a message and nothing is attempted.
			if (article.RevitElement.Family.FamilyPlacementType != FamilyPlacementType.OneLevelBased)
			{
				errorDescription = "The family is not level-based, that is why the items have to be added manually.";
				addedInstances = Enumerable.Empty<RevitInstance>();
				return false;
            }

			Level level = room.RevitElement.Level;

			bool isFailed = false;
			List<RevitInstance> addedItems = new List<RevitInstance>();
			// A count of zero or less skips the loop and returns true with no instances. A null
			// result marks failure, but the loop goes on. With count 3 and one null result, two
			// instances are returned and the method returns false.
			for (int i = 0; i < count; i++)
			{
				FamilyInstance instance = data.Document.Create.NewFamilyInstance(point, article.RevitElement, 
					room.RevitElement, level, StructuralType.NonStructural);
				if (instance != null)
				{
					addedItems.Add(new RevitInstance(instance, data));
				}
				else
				{
					isFailed = true;
				}
			}
			addedInstances = addedItems;
			errorDescription = isFailed ? "Not all instances have been placed to the model." : string.Empty;
			return !isFailed;
		}

		#endregion Private methods
	}
}
