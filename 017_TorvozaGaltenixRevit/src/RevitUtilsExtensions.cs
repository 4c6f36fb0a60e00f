/*
 * Extension methods that prepare Revit instance shared parameters for attribute configurations and
 * find the item linked to a Revit spatial element. The element-based overload picks a category and
 * hands off to the configuration overload, which passes its Elements to the core overload. The
 * core overload maps each element's unit type to a Revit ParameterType, leaves out elements
 * already bound to a built-in parameter or a custom definition, and asks RevitUtils to create the
 * rest. It then writes the created definitions back onto elements that had none.
 * GetLinkedPrisatraItem chooses attribute configurations by element kind and queries sync managers
 * against the current project's builders.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit;
using Autodesk.Revit.DB;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Revit
{
    internal static class RevitUtilsExtensions
    {
        /// <summary>
        /// Works on config.Elements, so the configuration's elements are changed in place by the
        /// core overload.
        /// </summary>
        public static void CreateInstanceSharedParameters(this AttributeConfiguration config, Category category, Document doc)
        {
            CreateInstanceSharedParameters(config.Elements, category, doc);
        }

        /// <summary>
        /// Creates shared parameters in the given category for the elements that need one, then
        /// assigns each unbound element its new definition. It throws if any unbound element gets
        /// no matching definition back.
        /// </summary>
        public static void CreateInstanceSharedParameters(this IEnumerable<AttributeConfigurationElement> elements, Category category, Document doc)
        {
            // Materialised once because the sequence is walked three times: by Any, by the foreach
            // and by the Where.
            elements = elements.ToArray();

            // Empty input returns early, so RevitUtils is never called with an empty list.
            if (!elements.Any())
            {
                return;
            }

            var sharedParameterInfos = new List<RevitUtils.SharedParameterInfo>();

            foreach (AttributeConfigurationElement element in elements)
            {
                // The type is worked out before the skip checks below. An element with an
                // unsupported unit type therefore throws even if it would have been skipped.
                ParameterType revitParameterType = GetRevitParameterType(element);
                var sharedParameterInfo = new RevitUtils.SharedParameterInfo()
                {
                    name = element.Name,
                    type = revitParameterType,
                };

                // Elements with a definition that is a Revit one with a real BuiltInParameter, or
                // a custom one, are not sent for creation. Any other non-null definition, such as
                // a Revit one whose BuiltInParameter is INVALID, is still sent.
                if (element.ExternalAttributeDefinition != null)
                {
                    var revitExternalAttributeDef = element.ExternalAttributeDefinition as RevitExternalAttributeDefinition;
                    if (revitExternalAttributeDef != null && revitExternalAttributeDef.BuiltInParameter != BuiltInParameter.INVALID)
                    {
                        continue;
                    }
                    if (element.ExternalAttributeDefinition is AbstractCustomAttributeDefinition)
                    {
                        continue;
                    }
                }

                sharedParameterInfos.Add(sharedParameterInfo);
            }

            // Copied to an array so it can be searched once per unbound element in the next loop.
            RevitExternalAttributeDefinition[] externalAttributeDefinitions = RevitUtils.CreateInstanceSharedParameters(sharedParameterInfos, category, doc).ToArray();

            // Only elements with no definition are bound here. Elements that were sent above but
            // already had a definition keep the one they had.
            foreach (AttributeConfigurationElement element in elements.Where(e => e.ExternalAttributeDefinition == null))
            {
                // Matched by StringId against the element name, taking the first hit. Two elements
                // with the same name both get that same definition.
                RevitExternalAttributeDefinition def = externalAttributeDefinitions.FirstOrDefault(d => d.StringId == element.Name);
                if (def == null)
                {
                    // Elements handled earlier in this loop already have their definition assigned
                    // when this throws.
                    throw new GaltenixException(string.Format("The instance shared parameter \"{0}\" has not been created. The operation has been aborted.\n\nPlease contact support@vendor.example if the issue persists.", element.Name));
                }

                element.ExternalAttributeDefinition = def;
            }
        }

        /// <summary>
        /// Space maps to OST_MEPSpaces and Area to OST_Areas. Any other element, not just rooms,
        /// falls back to OST_Rooms.
        /// </summary>
        public static void CreateInstanceSharedParameters(this AttributeConfiguration config, Element revitElement, Document doc)
        {
            Category category;

            if (revitElement is Autodesk.Revit.DB.Mechanical.Space)
            {
                category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces);
            }
            else if (revitElement is Area)
            {
                category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Areas);
            }
            else
            {
                category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
            }

            CreateInstanceSharedParameters(config, category, doc);
        }

        /// <summary>
        /// Maps the attribute's unit type to a Revit parameter type. General, Identity and Text map
        /// to Text. Integer, Number, Boolean (YesNo), Area and Length map directly. Any other unit
        /// type throws an ApplicationException naming the element.
        /// </summary>
        public static ParameterType GetRevitParameterType(this AttributeConfigurationElement element)
        {
            ParameterType parameterType;

            switch (element.GaltenixAttributeDefinition.AttributeType.UnitType)
            {
                case AttributeUnitType.General:
                case AttributeUnitType.Identity:
                case AttributeUnitType.Text:
                    {
                        parameterType = ParameterType.Text;
                        break;
                    }
                case AttributeUnitType.Volume:
                case AttributeUnitType.AirFlow:
                    {
                        // For example, a Volume attribute with Integer storage becomes an Integer
                        // parameter, while a Volume attribute with any other storage becomes Text.
                        parameterType = element.GaltenixAttributeDefinition.AttributeType.StorageType == AttributeStorageType.Integer ? ParameterType.Integer : ParameterType.Text;
                        break;
                    }
                case AttributeUnitType.Integer:
                    {
                        parameterType = ParameterType.Integer;
                        break;
                    }
                case AttributeUnitType.Number:
                    {
                        parameterType = ParameterType.Number;
                        break;
                    }
                case AttributeUnitType.Boolean:
                    {
                        parameterType = ParameterType.YesNo;
                        break;
                    }
                case AttributeUnitType.Area:
                    {
                        parameterType = ParameterType.Area;
                        break;
                    }
                case AttributeUnitType.Length:
                    {
                        parameterType = ParameterType.Length;
                        break;
                    }
                default:
                    {
                        throw new System.ApplicationException("Unable to get revit type from galtenix attribute: " + element.Name);
                    }
            }

            return parameterType;
        }

        /// <summary>
        /// Returns the item linked to a space, room or area, or null when there is none. Spaces and
        /// rooms try a Room item first and then a StandardRoom. Areas only look up a RoomLevel.
        /// </summary>
        public static SpatialDbItem GetLinkedPrisatraItem(this SpatialElement revitObject, IRevitCommandData data)
        {
            // One wrapper is built up front and used for every lookup below.
            var revitElement = new RevitSpatialElement(revitObject, data);
            if (revitObject is Autodesk.Revit.DB.Mechanical.Space)
            {
                AttributeConfiguration config = Plugin.GetCurrentSpaceAttributeConfiguration(data);
                // A missing space configuration returns null right away, so the standard-room
                // lookup is not tried either.
                if (config == null)
                {
                    return null;
                }

                var manager = new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(config, false);
                Torvoza.Galtenix.Classes.Item.Room linkedItem = manager.GetLinkedItem(revitElement, CSProject.CurrentInstance.RoomBuilder);

                if (linkedItem != null)
                {
                    return linkedItem;
                }

                // Reached only when no Room is linked. The fallback uses a separate standard-room
                // configuration for spaces.
                config = Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var standardRoomManager = new RevitSpatialElementSyncManager<StandardRoom>(config, false);
                StandardRoom linkedStandardRoom = standardRoomManager.GetLinkedItem(revitElement, CSProject.CurrentInstance.StandardRoomBuilder);

                if (linkedStandardRoom != null)
                {
                    return linkedStandardRoom;
                }
            }
            else if (revitObject is Autodesk.Revit.DB.Architecture.Room)
            {
                AttributeConfiguration config = Plugin.GetCurrentRoomAttributeConfiguration(data);
                if (config == null)
                {
                    // As with spaces, a missing room configuration ends the search before the
                    // StandardRoom fallback.
                    return null;
                }

                var manager = new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.Room>(config, false);
                Torvoza.Galtenix.Classes.Item.Room linkedItem = manager.GetLinkedItem(revitElement, CSProject.CurrentInstance.RoomBuilder);

                if (linkedItem != null)
                {
                    return linkedItem;
                }

                config = Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var standardRoomManager = new RevitSpatialElementSyncManager<StandardRoom>(config, false);
                StandardRoom linkedStandardRoom = standardRoomManager.GetLinkedItem(revitElement, CSProject.CurrentInstance.StandardRoomBuilder);

                if (linkedStandardRoom != null)
                {
                    return linkedStandardRoom;
                }
            }
            else if (revitObject is Area)
            {
                AttributeConfiguration config = Plugin.GetCurrentAreaAttributeConfiguration(data);
                if (config == null)
                {
                    return null;
                }

                var manager = new RevitSpatialElementSyncManager<RoomLevel>(config, false);

                RoomLevel linkedItem = manager.GetLinkedItem(revitElement, CSProject.CurrentInstance.RoomLevelBuilder);
                // Returned as is, even if null, because areas have no fallback lookup.
                return linkedItem;
            }

            // Other spatial element types, and spaces or rooms where neither lookup finds an item,
            // end here.
            return null;
        }
    }
}
