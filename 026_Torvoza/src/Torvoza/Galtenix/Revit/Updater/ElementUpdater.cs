/*
 * Shared base for element updaters: subclasses implement HandleElementChanges and use the two
 * helpers defined here. HasWriteAccess decides whether the current user may change a linked
 * database item. GetChangedDbItem wraps a Revit room, space or area in an UpdatedElement with its
 * attribute configuration, a label for dialogs and a deferred lookup of the linked item. For areas
 * it also gathers every area in the schedule that carries the same key value.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.DB;
using Domain;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using System.Linq;
using Infrastructure.ORM;
using Frontend.Infrastructure;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.Updater
{
    using Language = Languages.Language;
    public abstract class ElementUpdater : IElementUpdater
    {
        public abstract void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds);

        protected bool HasWriteAccess<TDbITem>(IAttributeConfiguration config,
                                        TDbITem galtenixItem,
                                        IRevitCommandData data)
            where TDbITem : IParametricItem, IPermissionCheck
        {
            // Without a current project there is no user to check, so write access is refused.
            if (ProjectBase.CurrentInstance == null)
            {
                return false;
            }
            // Both conditions must hold: the user's room rights are exactly Write, and
            // ModelNameAttribute does not report the item as lying in a different model segment.
            return ProjectBase.CurrentInstance.CurrentUser.RoomRights == PermissionLevel.Write
                   && !ModelNameAttribute.IsInDifferentModelSegment(data, config, galtenixItem);
        }

        protected UpdatedElement<TDbITem> GetChangedDbItem<TDbITem>(SpatialElement revitElement, IDbItemBuilder<TDbITem> builder, IRevitCommandData data) where TDbITem: DbParametricItem, IPermissionCheck, new()
        {
            var spatialElement = new RevitSpatialElement(revitElement);
            // SpatialElement and CurrentElement start as the same wrapper. For areas,
            // SpatialElement is cleared below, while CurrentElement keeps pointing at the changed
            // area.
            var updatedElement = new UpdatedElement<TDbITem>()
            {
                SpatialElement = spatialElement,
                CurrentElement = spatialElement,
                CommandData = data
            };

            if (revitElement is Autodesk.Revit.DB.Architecture.Room)
            {
                updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                updatedElement.Label = Language.GetLang("LANG_ROOM_LOW_CASE");
            }
            else if (revitElement is Autodesk.Revit.DB.Mechanical.Space)
            {
                updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                updatedElement.Label = Language.GetLang("LANG_SPACE_LOW_CASE");
            }
            else if (revitElement is Autodesk.Revit.DB.Area)
            {
                updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                updatedElement.Label = Language.GetLang("LANG_AREA_LOW_CASE");
                updatedElement.UpdateAllRelatedElements = true;
            }

            // With no configuration for this element type, ItemFunc is never set, so callers must
            // check Config before anything else.
            if (updatedElement.Config == null)
            {
                return updatedElement;
            }

            // The linked item is looked up only when ItemFunc is called. For areas, SpatialElement
            // is already null by then, so the first entry of SpatialElements is used.
            updatedElement.ItemFunc = () =>
            {
                var itemGetter = new GetLinkedDbItem<RevitSpatialElement, TDbITem>(updatedElement.Config, builder);
                return itemGetter.GetLinkedItem(updatedElement.SpatialElement ?? updatedElement.SpatialElements.FirstOrDefault());
            };

            if (!(revitElement is Autodesk.Revit.DB.Area))
            {
                return updatedElement;
            }

            // Need all related areas to make an new area
            string roomKeyValue = data.Document.GetElementKeyValueAsString(updatedElement.SpatialElement.RevitElement,
               updatedElement.Config.ExternalAttributeKeyDefinition);

            // Scans every area the schedule filter returns and keeps those whose key string equals
            // the changed area's key. Example: if the changed area and two others carry key K, the
            // list ends up holding the two others followed by the changed area.
            IEnumerable<Autodesk.Revit.DB.Area> areas = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data, null);

            foreach (Autodesk.Revit.DB.Area area in areas)
            {
                var spatial = new RevitSpatialElement(area);
                var keyValue = data.Document.GetElementKeyValueAsString(area,
                    updatedElement.Config.ExternalAttributeKeyDefinition);

                if (keyValue == roomKeyValue && area.Id != revitElement.Id)
                {
                    updatedElement.SpatialElements.Add(spatial);
                }
            }

            // The changed area is added last and SpatialElement is cleared, so callers treat an
            // area as a group held in SpatialElements.
            updatedElement.SpatialElements.Add(updatedElement.SpatialElement);
            updatedElement.SpatialElement = null;

            return updatedElement;
        }

    }
}
