/*
 * Shared base for spatial-element updaters. It decides whether the current user may write to a
 * linked item. For one Revit room, space or area, it gathers the attribute configuration, a
 * localized label and a deferred lookup of the linked galteNix item. For areas it also collects
 * the other scheduled areas that carry the same key, so callers can update all of them together.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.ORM;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Updater
{
    public abstract class ElementUpdater : IElementUpdater
    {
        public abstract void HandleElementChanges(IRevitCommandData commandData, ICollection<ElementId> elementIds);

        protected bool HasWriteAccess<TDbITem>(IAttributeConfiguration config, TDbITem galtenixItem, IRevitCommandData data)
            where TDbITem: IParametricItem, IPermissionCheck
        {
            // No current project means there is no user to check, so write access is denied.
            if (ProjectBase.CurrentInstance == null)
                return false;

            // Write access requires Write room rights, and the item must not be in a different
            // model segment. The same room rights gate rooms, spaces and areas alike.
            return ProjectBase.CurrentInstance.CurrentUser.RoomRights == PermissionLevel.Write &&
                   !ModelNameAttribute.IsInDifferentModelSegment(data, config, galtenixItem);
        }

        protected UpdatedElement<TDbITem> GetChangedDbItem<TDbITem>(SpatialElement revitElement, IDbItemBuilderCommon<TDbITem> builder, IRevitCommandData data)
            where TDbITem: DbParametricItem, IPermissionCheck, new()
        {
            var updatedElement = new UpdatedElement<TDbITem>
            {
                SpatialElement = new RevitSpatialElement(revitElement),
                CommandData = data
            };

            switch (revitElement)
            {
                case Autodesk.Revit.DB.Architecture.Room _:
                    updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                    updatedElement.Label = Language.Language.GetLang("LANG_ROOM_LOW_CASE");
                    break;
                case Autodesk.Revit.DB.Mechanical.Space _:
                    updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                    updatedElement.Label = Language.Language.GetLang("LANG_SPACE_LOW_CASE");
                    break;
                case Area _:
                    updatedElement.Config = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                    updatedElement.Label = Language.Language.GetLang("LANG_AREA_LOW_CASE");
                    updatedElement.UpdateAllRelatedElements = true;
                    break;
            }

            // Without a configuration, ItemFunc stays unset and no related areas are collected;
            // HandelDeleteSpatialElement checks Config before using anything else.
            if (updatedElement.Config == null)
                return updatedElement;

            // The linked-item lookup is wrapped in a delegate so it runs only when invoked, not
            // while the element is being prepared.
            updatedElement.ItemFunc = () =>
            {
                var syncManager = new GetLinkedDbItem<RevitSpatialElement, TDbITem>(updatedElement.Config, builder);
                return syncManager.GetLinkedItem(updatedElement.SpatialElement);
            };

            // Rooms and spaces stop here; only areas need the list of related elements.
            if (!(revitElement is Area r))
                return updatedElement;


            // Every scheduled area whose key string equals this area's key, except the area
            // itself, is added. Example: for areas A1, A2 and A3 with keys K1, K1 and K2,
            // SpatialElements for A1 becomes [A2]. Two areas whose key strings are both null also
            // match.
            var targetKey = RevitUtils.GetElementKeyValueAsString(data.Document, updatedElement.SpatialElement.RevitElement, updatedElement.Config.ExternalAttributeKeyDefinition);
            var revitElements = RevitUtils.GetRevitElements<Area>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);
            foreach (var areaItem in revitElements)
            {
                var e = new RevitSpatialElement(areaItem);
                var key = RevitUtils.GetElementKeyValueAsString(data.Document, areaItem, updatedElement.Config.ExternalAttributeKeyDefinition);
                if (key == targetKey && areaItem.Id != revitElement.Id)
                {
                    updatedElement.SpatialElements.Add(e);
                }
            }

            return updatedElement;
        }
    }
}
