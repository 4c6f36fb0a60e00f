/*
 * Extension methods that connect attribute configuration elements to Revit shared parameters and
 * to linked database items. Every shared-parameter overload ends in CreateSharedParameters with
 * either an InstanceBinding or a TypeBinding type. That method maps each element to a Revit
 * parameter type and skips elements already backed by a built-in parameter or a custom definition.
 * It creates the rest through RevitUtils and writes the returned definitions back onto the
 * elements that had none. GetLinkedPrisatraItem resolves a spatial element to a Room, StandardRoom
 * or RoomLevel item by its Revit class, and get_ItemSafe turns a failed category lookup into an
 * error Result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure;
using Infrastructure.Framework.Configuration;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

namespace Torvoza.Galtenix.Revit
{
    internal static class RevitUtilsExtensions
    {
        public static void CreateInstanceSharedParameters(this IAttributeConfiguration config, Category category, Document doc)
        {
            CreateInstanceSharedParameters(config.Elements, category, doc);
        }

        public static void CreateInstanceSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc)
        {
            CreateSharedParameters(elements, category, doc, typeof(InstanceBinding));
        }

        public static void CreateTypeSharedParameters(this IAttributeConfiguration config, Category category, Document doc)
        {
            CreateTypeSharedParameters(config.Elements, category, doc);
        }

        public static void CreateTypeSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc)
        {
            CreateSharedParameters(elements, category, doc, typeof(TypeBinding));
        }

        public static void CreateSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc, Type bindingType)
        {
            // Materializes the input once, because it is enumerated three times below (Any,
            // foreach, Where); a lazy sequence would otherwise be evaluated again on each pass.
            elements = elements.ToArray();
            if(!elements.Any())
                return;

            var @params = new List<RevitUtils.SharedParameterInfo>();
            foreach(var e in elements)
            {
                // The type is computed before the skip check, so an element with an unmapped data
                // type makes GetRevitParameterType throw even when that element would have been
                // skipped.
                ParameterType type = GetRevitParameterType(e);

                RevitUtils.SharedParameterInfo @param = new RevitUtils.SharedParameterInfo {
                    name = e.ExternalAttributeId,
                    type = type,
                };

                // Skips elements whose definition is a Revit built-in parameter (anything but
                // INVALID) or an AbstractCustomAttributeDefinition, because they need no shared
                // parameter. An element with a definition of any other kind is still passed to
                // creation.
                if(e.ExternalAttributeDefinition != null && (((e.ExternalAttributeDefinition as RevitExternalAttributeDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID) != BuiltInParameter.INVALID || e.ExternalAttributeDefinition is AbstractCustomAttributeDefinition))
                    continue;

                @params.Add(@param);
            }

            // This call also runs when every element was skipped and the list is empty. The
            // returned definitions are matched back to elements by StringId below.
            var definitions = RevitUtils.CreateSharedParameters(@params, category, doc, bindingType).ToArray();

            // Only elements with no definition receive one, and each takes the first definition
            // whose StringId equals its ExternalAttributeId. If any is missing, the exception
            // aborts the loop, and elements handled earlier in the loop keep the definitions
            // already assigned to them.
            foreach(var element in elements.Where(e => e.ExternalAttributeDefinition == null))
            {
                var definition = definitions.FirstOrDefault(d => d.StringId == element.ExternalAttributeId);

                if(definition == null)
                    throw new GaltenixException(string.Format("The instance shared parameter \"{0}\" has not been created. The operation has been aborted.\n\nPlease contact support@vendor.example if the issue persists.", element.ExternalAttributeId));

                element.ExternalAttributeDefinition = definition;
            }
        }

        /// <summary>
        /// The category follows the runtime type: Space goes to MEP Spaces and Area goes to Areas.
        /// Any other element, not only a Room, falls through to the Rooms category.
        /// </summary>
        public static void CreateInstanceSharedParameters(this IAttributeConfiguration config, Element revitElement, Document doc)
        {
            Category revitElementCategory;
            if(revitElement is Space)
                revitElementCategory = doc.Settings.Categories[BuiltInCategory.OST_MEP_Spaces];
            else if(revitElement is Autodesk.Revit.DB.Area)
                revitElementCategory = doc.Settings.Categories[BuiltInCategory.OST_Areas];
            else // room
                revitElementCategory = doc.Settings.Categories[BuiltInCategory.OST_Rooms];

            CreateInstanceSharedParameters(config, revitElementCategory, doc);
        }

        /// <summary>
        /// Maps an element's attribute data type to a Revit ParameterType, and a missing attribute
        /// type defaults to Text.
        /// </summary>
        public static ParameterType GetRevitParameterType(this IAttributeConfigurationElement element)
        {
            if(element.GaltenixAttributeDefinition.AttributeType == null)
                return ParameterType.Text;

            switch(element.GaltenixAttributeDefinition.AttributeType.DataType)
            {
                case AttributeDataType.String:
                case AttributeDataType.DateTime:
                case AttributeDataType.File:
                    return ParameterType.Text;

                case AttributeDataType.Int:
                case AttributeDataType.Float:
                    // Example: a Float attribute stored as String becomes Text, while the same
                    // attribute with any other storage type becomes Integer.
                    return element.GaltenixAttributeDefinition.AttributeType.StorageType == AttributeStorageType.String ? ParameterType.Text : ParameterType.Integer;

                case AttributeDataType.Money:
                    return ParameterType.Integer;

                case AttributeDataType.Number:
                    // The map is resolved from the configured container on every call, and the
                    // attribute's unit type alone decides the Revit parameter type.
                    var map = Configure.Instance.Container.Get<global::Galtenix.UnitConversion.IGaltenixUnitTypesToRevitParameterTypeMap>();
                    return map.ConvertGaltenixUnitTypeToRevitParameterType(element.GaltenixAttributeDefinition.AttributeType.UnitType);

                case AttributeDataType.Percent:
                    return ParameterType.Number;

                case AttributeDataType.Boolean:
                    return ParameterType.YesNo;

                case AttributeDataType.Image:
                    return ParameterType.Text;

                // Any data type not listed above throws, and the message names the element's
                // ExternalAttributeId.
                default:
                    throw new ApplicationException("Unable to get revit type from galtenix attribute: " + element.ExternalAttributeId);
            }
        }

        /// <summary>
        /// Space and Room try a Room item first and then a StandardRoom item, each through its own
        /// attribute configuration. A null configuration at either step returns null at once, so a
        /// missing standard-room configuration hides that fallback. Area resolves only to a
        /// RoomLevel, and any other spatial element returns null.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantIfElseBlock")]
        public static SpatialDbItem GetLinkedPrisatraItem(this SpatialElement revitObject, IRevitCommandData data)
        {
            var revitSpatialElement = new RevitSpatialElement(revitObject);

            if(revitObject is Space)
            {
                var attConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                if(attConfig == null)
                    return null;
                var implementation = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Torvoza.Galtenix.Classes.Item.Room>(attConfig, ProjectBase.CurrentInstance.RoomBuilder);

                var room = implementation.GetLinkedItem(revitSpatialElement);
                if(room != null)
                    return room;

                // Spaces use the space-specific standard-room configuration rather than the room
                // one used in the Room branch below.
                attConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                if(attConfig == null)
                    return null;
                var implementationStandardRoom = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<StandardRoom>(attConfig, ProjectBase.CurrentInstance.StandardRoomBuilder);

                var standardroom = implementationStandardRoom.GetLinkedItem(revitSpatialElement);
                if(standardroom != null)
                    return standardroom;
            }
            else if(revitObject is Autodesk.Revit.DB.Architecture.Room)
            {
                var attConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                if(attConfig == null)
                    return null;
                var implementation = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<Torvoza.Galtenix.Classes.Item.Room>(attConfig, ProjectBase.CurrentInstance.RoomBuilder);

                var room = implementation.GetLinkedItem(revitSpatialElement);
                if(room != null)
                    return room;

                attConfig = GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                if(attConfig == null)
                    return null;
                var implementationStandardRoom = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<StandardRoom>(attConfig, ProjectBase.CurrentInstance.StandardRoomBuilder);

                var standardroom = implementationStandardRoom.GetLinkedItem(revitSpatialElement);
                if(standardroom != null)
                    return standardroom;
            }
            else if(revitObject is Autodesk.Revit.DB.Area)
            {
                var attConfig = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                if(attConfig == null)
                    return null;
                var implementation = GetLinkedDbItemImpFactory<RevitSpatialElement>.GetImplementation<RoomLevel>(attConfig, ProjectBase.CurrentInstance.RoomLevelBuilder);

                var area = implementation.GetLinkedItem(revitSpatialElement);
                return area;
            }

            return null;
        }

        /// <summary>
        /// Only Revit's InvalidOperationException from the Categories indexer becomes an error
        /// Result, and the message includes the requested BuiltInCategory; other exceptions still
        /// propagate.
        /// </summary>
        public static Result<Category> get_ItemSafe(this Categories categories, BuiltInCategory builtInCategory)
        {
            try
            {
                var category = categories[builtInCategory];
                return Result<Category>.OK(category);
            }
            catch(Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return Result<Category>.Error(string.Format("Unable to find category {0}", builtInCategory));
            }
        }
    }
}
