/*
 * Supplies the default space attribute configuration and its builder.
 * SpaceAttributeConfigurationBuilder registers under the key "space" and the space configuration
 * registry key, but like the room builder it is handed the project's RoomBuilder. Its pre-built
 * configuration holds a single mapping: room_func_no to the room number parameter in both
 * directions.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
	internal class DefaultSpaceAttributeConfiguration : DefaultAttributeConfiguration
	{
		public DefaultSpaceAttributeConfiguration(
			AttributeConfigurationBuilder builder,
			IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager galtenixAttributeManager)
			: base(
				builder,
				externalAttributeManager,
				galtenixAttributeManager,
				SpaceAttributeConfigurationBuilder.TYPE)
		{
		}

		protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
		{
			var configurations = new List<IAttributeConfigurationElementPersisted>();

			//Defaults

			configurations.Add(AddElement(
				"room_func_no",  //what to write
				"BuiltInParameter.ROOM_NUMBER", //where to write it
				AttributeConfigurationElementDirection.Both)); //direction: Source->galteNix; Target->External

			return configurations;
		}

	}

	public class SpaceAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		public static string TYPE = "space";

		/// <summary>
		/// Only the type key and the registry key set this base call apart from the room builder's.
		/// </summary>
		public SpaceAttributeConfigurationBuilder() : 
			base(
				TYPE, 
				ProjectBase.CurrentInstance, 
				ProjectBase.CurrentInstance.RoomBuilder, 
				Registry.Key.SpaceConfiguration,
				ProjectBase.CurrentInstance.CurrentUser)
		{
		}

		/// <summary>
		/// Returns a new default configuration on each call, and that configuration shares this
		/// builder's type key.
		/// </summary>
		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultSpaceAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}
	}
}
