/*
 * Supplies the default mapping for room attributes. It starts with a fixed list pairing Galtenix
 * attribute ids with Revit parameter references and a transfer direction. After that come entries
 * generated from the database attribute definitions available to this configuration. The base
 * class receives the builder, both attribute managers and the room type string, and
 * LoadConfigElements overrides the base hook that supplies the element list.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        /// <summary>
        /// Passes the room type key from RoomAttributeConfigurationBuilder, so this default carries
        /// the same type as the builder that creates it.
        /// </summary>
        public DefaultRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, RoomAttributeConfigurationBuilder.TYPE)
		{
		}

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var configElements = new List<AttributeConfigurationElement>();
           
            // The external side of each pair is a string: either a "BuiltInParameter." prefix
            // followed by a parameter id, or a plain parameter name such as "Geographical Room No"
            // or "Program Area". room_func_no is the only fixed entry with Import direction.
            configElements.Add(AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Import));
            configElements.Add(AddElement("arcitect_no", "Geographical Room No", AttributeConfigurationElementDirection.Export));
            configElements.Add(AddElement("actual_sqm", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.Export));

            configElements.Add(AddElement("treatment_circumference", "BuiltInParameter.ROOM_PERIMETER", AttributeConfigurationElementDirection.Export));
            // Height is referenced by a GaltenixExtraAttribute id, not by a built-in parameter id.
            configElements.Add(AddElement("treatment_height", "GaltenixExtraAttribute.ROOM_HEIGHT", AttributeConfigurationElementDirection.Export));

            configElements.Add(AddElement("programmed_sqm", "Program Area", AttributeConfigurationElementDirection.ExportImport));

            configElements.Add(AddElement("full_room_level_no_and_name", "BuiltInParameter.ROOM_DEPARTMENT", AttributeConfigurationElementDirection.ExportImport));
            configElements.Add(AddElement("drawing_name_or_full_name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.ExportImport));
            configElements.Add(AddElement("room_note", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS", AttributeConfigurationElementDirection.ExportImport));
            
            // The fixed entries come first. After them, in enumeration order, come definitions
            // that are external selects marked IncludeInDefaultConfiguration, or room description
            // definitions. Each is mapped ExportImport, with its StringId as the Galtenix side and
            // its Label as the external name.
            foreach (var attributeDefinition in this.AvailableGaltenixAttributeDefinitions)
            {
			    if (attributeDefinition is DbExternalSelectAttributeDefinition)
			    {
				    var d = (DbExternalSelectAttributeDefinition) attributeDefinition;
				    if (d.IncludeInDefaultConfiguration)
				    {
					    configElements.Add(AddElement(attributeDefinition.StringId, attributeDefinition.Label, AttributeConfigurationElementDirection.ExportImport));
				    }
			    }

                if (attributeDefinition is RoomDescriptionExternalAttributeDefinition)
                {
                    configElements.Add(AddElement(attributeDefinition.StringId, attributeDefinition.Label, AttributeConfigurationElementDirection.ExportImport));
                }
            }

            return configElements;
        }
    }
}
