/*
 * Extension methods that connect attribute configurations to Revit shared parameters, parameter
 * types and spatial elements. The instance and type overloads all pass into CreateSharedParameters
 * with InstanceBinding or TypeBinding. That method skips elements already tied to a built-in or
 * custom definition, asks RevitUtils to create the rest for the category, and writes the created
 * definitions back onto elements that had none. GetRevitParameterType maps an attribute's data
 * type to a Revit ParameterType. GetLinkedPrisatraItem finds the database item linked to a Space,
 * Room or Area through the current plug-in configurations. get_ItemSafe turns a failed category
 * lookup into an error Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Domain;
using Galtenix.UnitConversion;
using Frontend.Infrastructure;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Classes;
using DI = Infrastructure.DI;

namespace Torvoza.Galtenix.Revit.RevitServices
{
    internal static class RevitUtilsExtensions
    {

        /// <summary>
        /// Throws on a null config, then works on config.Elements with instance binding.
        /// </summary>
        public static void CreateInstanceSharedParameters(this IAttributeConfiguration config, Category category, Document doc)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(config, "config");

            CreateInstanceSharedParameters(config.Elements, category, doc);
        }

        public static void CreateInstanceSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(elements, "elements");

            CreateSharedParameters(elements, category, doc, typeof (InstanceBinding));
        }

        public static void CreateTypeSharedParameters(this IAttributeConfiguration config, Category category, Document doc)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(config, "config");

            CreateTypeSharedParameters(config.Elements, category, doc);
        }

        public static void CreateTypeSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(elements, "elements");

            CreateSharedParameters(elements, category, doc, typeof (TypeBinding));
        }

        public static void CreateSharedParameters(this IEnumerable<IAttributeConfigurationElement> elements, Category category, Document doc, Type bindingType)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(elements, "elements");

            // Materialised once because the sequence is enumerated three times: by Any, by the
            // loop and by the Where below. An empty input returns before RevitUtils is called.
            elements = elements.ToArray();
            if (!elements.Any())
            {
                return;
            }

            var revitSharedParamsToCreate = new List<RevitUtils.SharedParameterInfo>();
            foreach (var element in elements)
            {
                // Runs before the skip check, so an element with an unmappable data type throws
                // even if it would have been skipped.
                var revitParamType = element.GetRevitParameterType();

                var sharedParamInfo = new RevitUtils.SharedParameterInfo
                {
                    name = element.ExternalAttributeId,
                    type = revitParamType,
                };


                // An element is skipped when its definition is a RevitExternalAttributeDefinition
                // whose BuiltInParameter is not -1, or an AbstractCustomAttributeDefinition.
                // Elements with any other non-null definition are still sent for creation.
                if (element.ExternalAttributeDefinition != null)
                {
                    var revitDef = element.ExternalAttributeDefinition as RevitExternalAttributeDefinition;
                    if ((revitDef != null && (int) revitDef.BuiltInParameter != -1 )
                        || element.ExternalAttributeDefinition is AbstractCustomAttributeDefinition)
                    {
                        continue;
                    }
                }

                revitSharedParamsToCreate.Add(sharedParamInfo);
            }

            // ToArray runs the creation once so the lookups below search a fixed list.
            var revitExtAttrDefs = RevitUtils.CreateSharedParameters(revitSharedParamsToCreate, category, doc, bindingType).ToArray();

            // Only elements without a definition are assigned one, matched by StringId equal to
            // ExternalAttributeId. A missing match throws, but elements assigned earlier in this
            // loop keep their new definitions.
            foreach (var element in elements.Where(e => e.ExternalAttributeDefinition == null))
            {
                var extAttributeDef = revitExtAttrDefs.FirstOrDefault(d => d.StringId == element.ExternalAttributeId);
                if (extAttributeDef == null)
                {
                    throw new GaltenixException("The instance shared parameter \"" + element.ExternalAttributeId + "\" has not been created. The operation has been aborted.\n\nPlease contact support@vendor.example if the issue persists.");
                }
                element.ExternalAttributeDefinition = extAttributeDef;
            }
        }

        /// <summary>
        /// Chooses the category from the element's runtime type: Space gives OST_MEPSpaces, Area
        /// gives OST_Areas, and anything else, including Room, gives OST_Rooms. Binding is always
        /// instance.
        /// </summary>
        public static void CreateInstanceSharedParameters(this IAttributeConfiguration config, Element revitElement, Document doc)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(config, "config");

            Category category;

            if (revitElement is Space)
            {
                category = doc.Settings.Categories[BuiltInCategory.OST_MEPSpaces];
            }
            else if (revitElement is global::Autodesk.Revit.DB.Area)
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
        /// A null AttributeType maps to Text. Decimal has no statement of its own and shares the
        /// Integer case. Example: an Integer or Decimal attribute with Single storage gives
        /// Integer, and any other storage gives Text. YesNo gives Integer. Area and Distance are
        /// mapped from UnitType through the map from the container. Any other data type throws
        /// ApplicationException naming the element's ExternalAttributeId.
        /// </summary>
        public static ParameterType GetRevitParameterType(
            this IAttributeConfigurationElement element)
        {
            Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(element, "element");

            if (element.GaltenixAttributeDefinition.AttributeType == null)
            {
                return ParameterType.Text;
            }

            switch (element.GaltenixAttributeDefinition.AttributeType.DataType)
            {
                case AttributeDataType.Text:
                case AttributeDataType.Color:
                case AttributeDataType.FillPattern:
                case AttributeDataType.Link:
                case AttributeDataType.Money:
                case AttributeDataType.Multiline:
                case AttributeDataType.ListItem:
                    return ParameterType.Text;
                case AttributeDataType.Decimal:

                case AttributeDataType.Integer:
                    
                    return element.GaltenixAttributeDefinition.AttributeType.StorageType == AttributeStorageType.Single ? ParameterType.Integer : ParameterType.Text;
                    
                case AttributeDataType.YesNo:
                    return ParameterType.Integer;

                case AttributeDataType.Area:
                case AttributeDataType.Distance:
                    var unitConversion = DI.Container.Instance.Get<IGaltenixUnitTypesToRevitParameterTypeMap>();
                    return unitConversion.ConvertGaltenixUnitTypeToRevitParameterType(element.GaltenixAttributeDefinition.AttributeType.UnitType);
                    
                default:
                    throw new ApplicationException("Unable to get revit type from galtenix attribute: " + element.ExternalAttributeId);
                    
            }
        }

        /// <summary>
        /// Each branch first looks up the element's configuration and returns null if it is
        /// missing. For a Space or Room it tries a Room through RoomBuilder, then a RoomTemplate
        /// through StandardRoomBuilder with the standard configuration. An Area is only matched as
        /// a RoomLevel. Other SpatialElement types, and elements with no link found, give null.
        /// </summary>
        public static DbParametricItem GetLinkedPrisatraItem(this SpatialElement revitObject, IRevitCommandData data)
        {
            ValidationExtensions.ThrowIfNull(revitObject, "revitObject");

            var revitElement = new RevitSpatialElement(revitObject);


            //Handle linkedd Space
            if (revitObject is Space)
            {
                var config = Plugin.GetCurrentSpaceAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var getSpace = new GetLinkedDbItem<RevitSpatialElement, Room>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.RoomBuilder);
                var space = getSpace.GetLinkedItem(revitElement);
                if (space != null)
                {
                    return space;
                }


                // A missing standard configuration returns null here even though the room lookup
                // already ran.
                config = Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var getStandardSpace = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.StandardRoomBuilder);
                var standardSpace = getStandardSpace.GetLinkedItem(revitElement);
                if (standardSpace != null)
                {
                    return standardSpace;
                }

            }



            //Handle linked Room
            else if (revitObject is global::Autodesk.Revit.DB.Architecture.Room)
            {
                var config = Plugin.GetCurrentRoomAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var getSpace = new GetLinkedDbItem<RevitSpatialElement, Room>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.RoomBuilder);
                var space = getSpace.GetLinkedItem(revitElement);
                if (space != null)
                {
                    return space;
                }


                config = Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var getStandardSpace = new GetLinkedDbItem<RevitSpatialElement, RoomTemplate>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.StandardRoomBuilder);
                var standardSpace = getStandardSpace.GetLinkedItem(revitElement);
                if (standardSpace != null)
                {
                    return standardSpace;
                }
            }

            //HAndle linked Area
            else if (revitObject is global::Autodesk.Revit.DB.Area)
            {
                var config = Plugin.GetCurrentAreaAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var getSpace = new GetLinkedDbItem<RevitSpatialElement, RoomLevel>(config, Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.RoomLevelBuilder);
                var space = getSpace.GetLinkedItem(revitElement);
                return space;
            }

            return null;
        }



        /// <summary>
        /// Here InvalidOperationException is Revit's type, aliased at the top of the file. A lookup
        /// failure becomes an error Result that names the category instead of an exception.
        /// </summary>
        public static Result<Category> get_ItemSafe(this Categories categories, BuiltInCategory builtInCategory)
        {
            try
            {
                Infrastructure.Extensions.ValidationExtensions.ThrowIfNull(categories, "categories");

                global::Autodesk.Revit.DB.Category category = categories[builtInCategory];
                return Result<global::Autodesk.Revit.DB.Category>.OK(category);
            }
            catch (InvalidOperationException)
            {
                return Result<Category>.Error(string.Format("Unable to find category {0}", builtInCategory));
            }
        }

    }
}
