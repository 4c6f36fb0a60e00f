/*
 * Supplies the default room attribute configuration and the builder that creates it.
 * RoomAttributeConfigurationBuilder passes its type key, the current project, the project's room
 * builder, the room configuration registry key and the current user to the shared builder base.
 * When asked for a pre-built configuration, it returns a DefaultRoomAttributeConfiguration wired
 * to itself. That configuration lists fixed mappings between room attributes and Revit room
 * parameters, then appends Source entries drawn from the attribute descriptors that the galteNix
 * attribute manager offers to the editor.
 */
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultRoomAttributeConfiguration(
            AttributeConfigurationBuilder builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager)
            : base(
                builder,
                externalAttributeManager,
                galtenixAttributeManager,
                RoomAttributeConfigurationBuilder.TYPE)
        {
        }

        /// <summary>
        /// The fixed entries come first and the descriptor-driven ones after them. The order among
        /// the descriptor-driven entries follows the order in which
        /// GetAllAvilableAttributeDescriptorsForEditor returns them.
        /// </summary>
        protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
        {
            var configurations = new List<IAttributeConfigurationElementPersisted>();

            //Defaults

            configurations.Add(AddElement(
                "room_func_no",  //what to write
                "BuiltInParameter.ROOM_NUMBER", //where to write it
                AttributeConfigurationElementDirection.Both)); //direction: Source->galteNix; Target->External

            // From here through the height entry, every mapping uses Target, so these values move
            // only toward the external side. The first entry's Both direction lets the room number
            // move either way.
            configurations.Add(AddElement(
               "arcitect_no",
               "Geographical Room No",
               AttributeConfigurationElementDirection.Target));

            configurations.Add(AddElement(
                "actual_sqm",
                "BuiltInParameter.ROOM_AREA",
                AttributeConfigurationElementDirection.Target));

            configurations.Add(AddElement(
               "treatment_circumference",
               "BuiltInParameter.ROOM_PERIMETER",
               AttributeConfigurationElementDirection.Target));

			// A "GaltenixExtraAttribute." prefix is used here instead of "BuiltInParameter.", so
			// this target is resolved through a different path than the built-in room parameters.
			configurations.Add(AddElement(
					"treatment_height",
					"GaltenixExtraAttribute.ROOM_HEIGHT",
					AttributeConfigurationElementDirection.Target));

			// The remaining fixed mappings use Source, so these Revit room values feed galteNix
			// only.
			configurations.Add(AddElement(
                "programmed_sqm",
                "Program Area",
                AttributeConfigurationElementDirection.Source));

            configurations.Add(AddElement(
                "full_room_level_no_and_name",
                "BuiltInParameter.ROOM_DEPARTMENT",
                AttributeConfigurationElementDirection.Source));

            configurations.Add(AddElement(
               "drawing_name_or_full_name",
               "BuiltInParameter.ROOM_NAME",
               AttributeConfigurationElementDirection.Source));

            configurations.Add(AddElement(
                "room_note",
                "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS",
                AttributeConfigurationElementDirection.Source
                ));

            //object property based attributes

            var externalSelectAttributeDescriptors = GaltenixAttributeManager.GetAllAvilableAttributeDescriptorsForEditor();

            // A descriptor is checked against two attribute types. An external-select attribute is
            // added only when it is flagged for the default configuration, while a room
            // description attribute is always added. Both kinds use the descriptor's label as the
            // external name and the Source direction.
            foreach (var descriptor in externalSelectAttributeDescriptors)
            {
                AttributeDefinition attribute = descriptor.Attribute;

                if (attribute is DbExternalSelectAttributeDefinition)
                {
                    var externalSelectAttribute = (DbExternalSelectAttributeDefinition)attribute;

                    if (externalSelectAttribute.IncludeInDefaultConfiguration)
                        configurations.Add(AddElement(
                                   attribute.StringId,
                                   descriptor.Label,
                                   AttributeConfigurationElementDirection.Source
                                   ));
                }

                // This check is independent of the one above rather than an else branch, so a
                // definition matching both types would be added twice.
                if (attribute is RoomDescriptionExternalAttributeDefinition)
                {
                    configurations.Add(AddElement(
                                   attribute.StringId,
                                   descriptor.Label,
                                   AttributeConfigurationElementDirection.Source
                                   ));
                }
            }

            return configurations;
        }

    }

    public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// TYPE is also passed to the base of DefaultRoomAttributeConfiguration, so the builder and
        /// its pre-built configuration share the same key "room".
        /// </summary>
        public static string TYPE = "room";

        public RoomAttributeConfigurationBuilder() : 
			base(
				TYPE, 
				ProjectBase.CurrentInstance, 
				ProjectBase.CurrentInstance.RoomBuilder, 
				Registry.Key.RoomConfiguration,
				ProjectBase.CurrentInstance.CurrentUser)
        {
        }

        /// <summary>
        /// Called by the base builder with the external attribute manager. GaltenixAttributeManager
        /// comes from the base and is handed along so the default configuration can query the
        /// editor descriptors.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
