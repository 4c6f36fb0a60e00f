/*
 * Helpers for mapping Galtenix attribute configurations onto Revit. They provide two comparers for
 * element types and create shared parameters bound to a category. They also translate attribute
 * data types into Revit parameter types, look up the database item linked to a room, space or
 * area, and look up a category with failure reported as a result. Shared-parameter creation runs
 * from a configuration or an element list into CreateSharedParameters. That method picks the
 * elements that need a new parameter, asks RevitUtils to create them and writes the created
 * definitions back onto the elements that had none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Galtenix.UnitConversion;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    using ElementType = Autodesk.Revit.DB.ElementType;
    /// <summary>
    /// Treats two element types as equal when they are the same object, or when both are non-null
    /// and have the same integer element id. One null and one non-null compare unequal.
    /// </summary>
    public class ElementTypeByElementIdComparer : IEqualityComparer<ElementType>
    {
        public bool Equals(ElementType x, ElementType y)
        {
            return ReferenceEquals(x, y) ||
                   x != null && y != null && x.Id.IntegerValue == y.Id.IntegerValue;
        }

        public int GetHashCode(ElementType obj)
        {
            return obj.Id.GetHashCode();
        }
    }

    public class ElementTypeByUniqueIdComparer : IEqualityComparer<ElementType>
    {
        public bool Equals(ElementType x, ElementType y)
        {
            // Matching is by UniqueId string with an invariant-culture comparison, so separate
            // Element objects with the same unique id count as equal.
            return ReferenceEquals(x, y) ||
                   x != null && y != null && x.UniqueId.Equals(y.UniqueId, StringComparison.InvariantCulture);
        }

        public int GetHashCode(ElementType obj)
        {
            return obj.UniqueId.GetHashCode();
        }
    }

    internal static class RevitUtilsExtensions
    {
        /// <summary>
        /// The instance and type overloads differ only in the binding type they pass on.
        /// InstanceBinding binds the parameter to the category's element instances, and TypeBinding
        /// binds it to their types.
        /// </summary>
        public static void CreateInstanceSharedParameters(
            this IAttributeConfiguration config, Category category, Document doc)
        {
            config.ThrowIfNull("config");
            CreateInstanceSharedParameters(config.Elements, category, doc);
        }

        public static void CreateInstanceSharedParameters(
            this IEnumerable<IAttributeConfigurationElement> elements,
            Category category, Document doc)
        {
            elements.ThrowIfNull("elements");
            CreateSharedParameters(elements, category, doc, typeof(InstanceBinding));
        }

        public static void CreateTypeSharedParameters(
            this IAttributeConfiguration config, Category category, Document doc)
        {
            config.ThrowIfNull("config");
            CreateTypeSharedParameters(config.Elements, category, doc);
        }

        public static void CreateTypeSharedParameters(
            this IEnumerable<IAttributeConfigurationElement> elements,
            Category category, Document doc)
        {
            elements.ThrowIfNull("elements");
            CreateSharedParameters(elements, category, doc, typeof(TypeBinding));
        }

        public static void CreateSharedParameters(
            this IEnumerable<IAttributeConfigurationElement> elements,
            Category category, Document doc, Type bindingType)
        {
            elements.ThrowIfNull("elements");
            // Elements without a Galtenix definition are dropped first and the rest are
            // materialized, so both passes below see the same set. An empty set returns without
            // touching the document.
            elements = elements.Where(x => x.GaltenixAttributeDefinition != null).ToArray();
            if (!elements.Any())
                return;
            var infos = new List<RevitUtils.SharedParameterInfo>();
            foreach (var element in elements)
            {
                var type = element.GetRevitParameterType();
                var sharedParameterInfo = new RevitUtils.SharedParameterInfo { name = element.ExternalAttributeId, type = type };
                // An element already pointing at a Revit built-in parameter or at a custom
                // definition needs no shared parameter and is skipped. One with a Revit definition
                // whose BuiltInParameter is INVALID is still sent for creation. For example, of
                // elements A (no external definition), B (built-in) and C (custom), only A goes to
                // RevitUtils.
                if (element.ExternalAttributeDefinition != null)
                {
                    var revitFamilyInstanceParameterDefinition = element.ExternalAttributeDefinition as RevitExternalAttributeDefinition;
                    if (revitFamilyInstanceParameterDefinition != null && revitFamilyInstanceParameterDefinition.BuiltInParameter != BuiltInParameter.INVALID ||
                        element.ExternalAttributeDefinition is AbstractCustomAttributeDefinition)
                        continue;
                }

                infos.Add(sharedParameterInfo);
            }

            var definitions =
                RevitUtils.CreateSharedParameters(infos, category, doc, bindingType)
                    .ToArray();

            // Only elements that had no external definition are written back. Each must find a
            // created definition whose StringId equals its ExternalAttributeId, or the operation
            // throws GaltenixException, even though earlier elements may already have been
            // assigned.
            foreach (var element in elements.Where(e => e.ExternalAttributeDefinition == null))
            {
                var definition = definitions.FirstOrDefault(d => d.StringId == element.ExternalAttributeId);
                if (definition == null)
                    throw new GaltenixException(
                        $"The instance shared parameter \"{element.ExternalAttributeId}\" has not been created. " +
                        $"The operation has been aborted.\n\n" +
                        $"Please contact support@vendor.example if the issue persists.");

                element.ExternalAttributeDefinition = definition;
            }
        }

        /// <summary>
        /// The category follows from the element's type: a Space maps to MEP spaces, an Area to
        /// areas, and every other element, Revit rooms included, to rooms. The parameters are then
        /// created as instance parameters.
        /// </summary>
        public static void CreateInstanceSharedParameters(
            this IAttributeConfiguration config, Element revitElement, Document doc)
        {
            config.ThrowIfNull("config");
            Category category;
            if (revitElement is Space)
            {
                category = doc.Settings.Categories[BuiltInCategory.OST_MEPSpaces];
            }
            else if (revitElement is Autodesk.Revit.DB.Area)
            {
                category = doc.Settings.Categories[BuiltInCategory.OST_Areas];
            }
            else
            {
                category = doc.Settings.Categories[BuiltInCategory.OST_Rooms];
            }

            CreateInstanceSharedParameters(config, category, doc);
        }

        /// <summary>
        /// Maps the Galtenix data type to a Revit parameter type. A definition without an attribute
        /// type becomes Text.
        /// </summary>
        public static ParameterType GetRevitParameterType(
            this IAttributeConfigurationElement element)
        {
            element.ThrowIfNull("element");
            if (element.GaltenixAttributeDefinition.AttributeType == null)
                return ParameterType.Text;
            switch (element.GaltenixAttributeDefinition.AttributeType.DataType)
            {
                case AttributeDataType.String:
                case AttributeDataType.Password:
                case AttributeDataType.MultiSelect:
                case AttributeDataType.SingleSelect:
                case AttributeDataType.DateTime:
                case AttributeDataType.Image:
                    return ParameterType.Text;
                // Numbers become Text when stored as text and Integer otherwise, so a Decimal
                // stored numerically also becomes Integer.
                case AttributeDataType.Integer:
                case AttributeDataType.Decimal:
                    return element.GaltenixAttributeDefinition.AttributeType.StorageType ==
                           AttributeStorageType.Text
                               ? ParameterType.Text
                               : ParameterType.Integer;
                case AttributeDataType.Boolean:
                    return ParameterType.Integer;
                // Area and length take their parameter type from the unit-type map held by the
                // global container, so the result depends on the attribute's UnitType.
                case AttributeDataType.Area:
                case AttributeDataType.Length:
                    var map = Container.Instance.Get<IGaltenixUnitTypesToRevitParameterTypeMap>();
                    return
                        map.ConvertGaltenixUnitTypeToRevitParameterType(
                            element.GaltenixAttributeDefinition.AttributeType.UnitType);
                case AttributeDataType.SingleFile:
                    return ParameterType.YesNo;
                // Any data type not listed, including enum values added later, throws
                // ApplicationException naming the external attribute id.
                default:
                    throw new ApplicationException(
                        "Unable to get revit type from galtenix attribute: " +
                        element.ExternalAttributeId);
            }
        }

        /// <summary>
        /// Returns the database item linked to a spatial element, or null when none is found or the
        /// needed configuration is missing. Spaces and rooms try a Room link first and a
        /// RoomTemplate link second, each with its own configuration. Areas only look for a
        /// RoomLevel.
        /// </summary>
        public static DbParametricItem GetLinkedPrisatraItem(this SpatialElement revitObject, IRevitCommandData data)
        {
            revitObject.ThrowIfNull("revitObject");

            var revitSpatialElement = new RevitSpatialElement(revitObject);
            if (revitObject is Space)
            {
                var attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                // A missing room configuration returns null at once, so the template lookup below
                // is never tried.
                if (attributeConfiguration == null)
                    return null;
                var roomAttributeLoader =
                    new GetLinkedDbItem<RevitSpatialElement, Domain.Room>(
                        attributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder);
                var r = roomAttributeLoader.GetLinkedItem(revitSpatialElement);
                if (r != null)
                    return r;
                attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                if (attributeConfiguration == null)
                    return null;
                var roomTemplateAttributeLoader =
                    new GetLinkedDbItem<RevitSpatialElement, Domain.RoomTemplate>(
                        attributeConfiguration, ProjectBase.CurrentInstance.StandardRoomBuilder);
                var r2 = roomTemplateAttributeLoader.GetLinkedItem(revitSpatialElement);
                if (r2 != null)
                    return r2;
            }
            else if (revitObject is Autodesk.Revit.DB.Architecture.Room)
            {
                // Same two-step lookup as for spaces, but with the room configurations in place of
                // the space ones.
                var attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                if (attributeConfiguration == null)
                    return null;
                var roomAttributeLoader =
                    new GetLinkedDbItem<RevitSpatialElement, Domain.Room>(
                        attributeConfiguration, ProjectBase.CurrentInstance.RoomBuilder);
                var r = roomAttributeLoader.GetLinkedItem(revitSpatialElement);
                if (r != null)
                    return r;

                attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                if (attributeConfiguration == null)
                    return null;
                var roomTemplateAttributeLoader =
                    new GetLinkedDbItem<RevitSpatialElement, Domain.RoomTemplate>(
                        attributeConfiguration, ProjectBase.CurrentInstance.StandardRoomBuilder);
                var r2 = roomTemplateAttributeLoader.GetLinkedItem(revitSpatialElement);
                if (r2 != null)
                    return r2;
            }
            else if (revitObject is Autodesk.Revit.DB.Area)
            {
                var attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                if (attributeConfiguration == null)
                    return null;
                var firstOrDefault =
                    new GetLinkedDbItem<RevitSpatialElement, Domain.RoomLevel>(
                        attributeConfiguration, ProjectBase.CurrentInstance.RoomLevelBuilder)
                        .GetLinkedItem(revitSpatialElement);
                return firstOrDefault;
            }

            // Reached for other spatial element types and when neither a room nor a template link
            // was found.
            return null;
        }

        /// <summary>
        /// Converts the Revit InvalidOperationException raised by the category indexer into an
        /// error result naming the built-in category. Other exceptions propagate.
        /// </summary>
        public static Result<Category> get_ItemSafe(this Categories categories, BuiltInCategory builtInCategory)
        {
            try
            {
                categories.ThrowIfNull("categories");
                var item = categories[builtInCategory];
                return Result<Category>.OK(item);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return Result<Category>.Error($"Unable to find category {builtInCategory}");
            }
        }
    }
}
