/*
 * Places and deletes Revit family instances for an occurrence-sync model, acting as the Revit side
 * of its instance-methods and delete-helper interfaces. AddExternalInstance checks the room and
 * article, activates the family symbol and creates the requested number of instances at one point
 * taken from the room's location. DeleteExternalInstance removes one instance by its element id
 * and reports success only when Revit lists that id as deleted. Both methods change the document
 * held by the shared command data, so the caller must already have a Revit transaction open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Languages;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Classes;
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class RevitInstancesMethodsProvider : IModelInstancesMethodsProvider<RevitInstance, RevitArticle, RevitSpatialElement>, IDeleteModelInstancesHelper<RevitInstance>
    {
        /// <summary>
        /// Source of the Revit Document used for level lookup, instance creation and deletion.
        /// </summary>
        private readonly IRevitCommandData data;

        public RevitInstancesMethodsProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Places count instances of the article's symbol in the room and returns true only when
        /// every one was created; the instances that were made are returned even when some failed.
        /// </summary>
        public bool AddExternalInstance(
            RevitSpatialElement room,
            RevitArticle article,
            int count,
            out IEnumerable<RevitInstance> addedInstances,
            out string errorDescription)
        {
            // A null room or article is a caller error and throws, while an article or room that
            // cannot be placed returns false with a localized message.
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }

            if (article == null)
            {
                throw new ArgumentNullException("article");
            }

            SpatialElement roomInModel = room.RevitElement;
            // A room element without a location has no point to place instances at.
            if ((roomInModel == null) || (roomInModel.Location == null))
            {
                errorDescription = Language.GetLang("LANG_CANNOT_FIND_THE_ROOM");
                addedInstances = Enumerable.Empty<RevitInstance>();
                return false;
            }

            FamilySymbol symbol = article.RevitElement as FamilySymbol;
            if ((symbol == null) || (symbol.Family == null))
            {
                errorDescription = Language.GetLang("LANG_THE_ELEMENT_TYPE_IS_NOT_A_SYMBOL");
                addedInstances = Enumerable.Empty<RevitInstance>();
                return false;
            }

            // Only one-level-based families are accepted, because the creation call below passes a
            // level and no other reference.
            if (symbol.Family.FamilyPlacementType != FamilyPlacementType.OneLevelBased)
            {
                errorDescription = Language.GetLang("LANG_THE_FAMILY_IS_NOT_LEVEL_BASED");
                addedInstances = Enumerable.Empty<RevitInstance>();
                return false;
            }

            // Revit does not create instances of an inactive symbol, so it is activated once
            // before the loop.
            if (!symbol.IsActive)
            {
                symbol.Activate();
            }

            // The level comes from the room, so each instance is created on the room's own level.
            var level = (Level) data.Document.GetElement(roomInModel.LevelId);

            XYZ insertPoint = CalculateInsertingPoint(roomInModel);

            bool failed = false;
            var addedInstancesResult = new List<RevitInstance>();


            // With count 0 or less the loop does not run, and the method returns true with an
            // empty list.
            for (int i = 0; i < count; i++)
            {
                FamilyInstance addedInstance;
                try
                {
                    // Every instance goes to the same insert point and gets the room as its host
                    // element.
                    addedInstance = data.Document.Create.NewFamilyInstance(insertPoint, symbol, roomInModel, level, StructuralType.NonStructural);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    // A rejected creation is treated like a null result: it is counted as a
                    // failure and the loop goes on. For example, with count 3 and the second call
                    // failing, two instances come back and the method returns false.
                    addedInstance = null;
                }

                if (addedInstance != null)
                {
                    addedInstancesResult.Add(new RevitInstance(addedInstance));
                }
                else
                {
                    failed = true;
                }
            }

            addedInstances = addedInstancesResult;

            // The message is empty on full success and holds a single "not all placed" text
            // however many creations failed.
            errorDescription = (failed) ? Language.GetLang("LANG_NOT_ALL_INSTANCES_HAVE_BEEN_PLACED_TO_THE_MODEL") : string.Empty;
            return failed == false;
        }

        /// <summary>
        /// An instance with no Revit element counts as already deleted and returns true.
        /// </summary>
        public bool DeleteExternalInstance(RevitInstance instanceToBeDeleted)
        {
            if (instanceToBeDeleted.RevitElement == null)
            {
                return true;
            }

            ElementId elementId = instanceToBeDeleted.RevitElement.Id;
            ICollection<ElementId> deletedElements;
            try
            {
                // Any exception from Delete is turned into a false result.
                deletedElements = data.Document.Delete(elementId);
            }
            catch (Exception)
            {
                return false;
            }

            // Delete returns the ids of every element it removed, so success means that set
            // contains the requested id.
            return deletedElements != null && deletedElements.Contains(elementId);
        }

        /// <summary>
        /// Builds the placement point from the room's location point, keeping X and Y and setting Z
        /// to 0 whatever height the room point has.
        /// </summary>
        private static XYZ CalculateInsertingPoint(SpatialElement roomInModel)
        {
            if (roomInModel == null)
            {
                throw new ArgumentNullException("roomInModel");
            }

            // The room's Location must be a LocationPoint, otherwise this cast throws.
            XYZ point = ((LocationPoint) roomInModel.Location).Point;
            var insertPoint = new XYZ(point.X, point.Y, 0d);
            return insertPoint;
        }
    }
}
