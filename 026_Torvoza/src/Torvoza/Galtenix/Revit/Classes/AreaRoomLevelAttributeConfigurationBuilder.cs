/*
 * Builds "area" attribute configurations for room levels, feeding the shared base builder a
 * room-level definition manager, the room-level registry key and the current project's user and
 * cache. Two static factories return the class as its read or write interface, and the override
 * supplies a default area configuration.
 */
using System.Diagnostics.CodeAnalysis;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes
{
	public class AreaRoomLevelAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		public static readonly string Type = "area";

		/// <summary>
		/// Reads ProjectBase.CurrentInstance on every construction, so a current project must exist
		/// before either factory is called.
		/// </summary>
		private AreaRoomLevelAttributeConfigurationBuilder()
			: base(Type, new RoomLevelConfigurationAttributeDefinitionManager(),
				Registry.Key.RoomLevelConfiguration,
				ProjectBase.CurrentInstance.CurrentUser,
				ProjectBase.CurrentInstance.Cache)
		{
		}

		public static IAttributeConfigurationBuilderRead GetBuilderRead()
		{
			return new AreaRoomLevelAttributeConfigurationBuilder();
		}

		public static IAttributeConfigurationBuilderWrite GetBuilderWrite()
		{
			return new AreaRoomLevelAttributeConfigurationBuilder();
		}

		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultAreaAttributeConfiguration(manager, GaltenixAttributeManager,
				ProjectBase.CurrentInstance.Cache);
		}
	}
}
