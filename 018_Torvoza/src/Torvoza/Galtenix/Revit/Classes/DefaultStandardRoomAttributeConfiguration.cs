/*
 * Supplies default configurations and builders for standard rooms, in two variants keyed
 * "standardroom" and "standardroom_space". Both builders hand the project's StandardRoomBuilder
 * and the current user to the shared builder base, and they differ only in type key and registry
 * key. Each builder creates its pre-built configuration anew on every call. Both default
 * configurations hold the same two mappings: room_func_no to the room number in both directions,
 * and name from the room name as Source.
 */
using System.Collections.Generic;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Default mapping for the standardroom type. Its entries match
	/// DefaultSpaceStandardRoomAttributeConfiguration exactly, so a change meant for both variants
	/// must be made in both classes.
	/// </summary>
	internal class DefaultStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
	{
		public DefaultStandardRoomAttributeConfiguration(
			AttributeConfigurationBuilder builder,
			IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager galtenixAttributeManager)
			: base(
				builder,
				externalAttributeManager,
				galtenixAttributeManager,
				StandardRoomAttributeConfigurationBuilder.TYPE)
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

			configurations.Add(AddElement(
				"name",
				"BuiltInParameter.ROOM_NAME",
				AttributeConfigurationElementDirection.Source));

			return configurations;
		}

	}

	/// <summary>
	/// Default mapping for the standardroom_space type. Its content is identical to the standard
	/// room variant, but it is registered under a separate type key.
	/// </summary>
	internal class DefaultSpaceStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
	{
		public DefaultSpaceStandardRoomAttributeConfiguration(
			AttributeConfigurationBuilder builder,
			IExternalAttributeManager externalAttributeManager,
			IConfigurationAttributeDefinitionManager galtenixAttributeManager)
			: base(
				builder,
				externalAttributeManager,
				galtenixAttributeManager,
				SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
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

			configurations.Add(AddElement(
				"name",
				"BuiltInParameter.ROOM_NAME",
				AttributeConfigurationElementDirection.Source));

			return configurations;
		}

	}

	public class StandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		public static string TYPE = "standardroom";

		/// <summary>
		/// The registry key StdRoomRoomConfiguration stores this configuration apart from the space
		/// variant's StdRoomSpaceConfiguration.
		/// </summary>
		public StandardRoomAttributeConfigurationBuilder() : 
			base(
				TYPE, 
				ProjectBase.CurrentInstance, 
				ProjectBase.CurrentInstance.StandardRoomBuilder, 
				Registry.Key.StdRoomRoomConfiguration,
				ProjectBase.CurrentInstance.CurrentUser)
		{
		}

		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}
	}


	public class SpaceStandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		public static string TYPE = "standardroom_space";

		public SpaceStandardRoomAttributeConfigurationBuilder() : 
			base(
				TYPE, 
				ProjectBase.CurrentInstance, 
				ProjectBase.CurrentInstance.StandardRoomBuilder,
				Registry.Key.StdRoomSpaceConfiguration,
				ProjectBase.CurrentInstance.CurrentUser)
		{
		}

		/// <summary>
		/// Pairs this builder with DefaultSpaceStandardRoomAttributeConfiguration, whose base call
		/// uses this class's TYPE.
		/// </summary>
		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultSpaceStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}
	}
}
