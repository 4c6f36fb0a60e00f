/*
 * Process-wide static holders for the system components scenario: command data, the active UI
 * document, attribute configurations and the modelled instances repository. ArticleConfig is Lazy,
 * so its configuration is built only on the first Value access.
 */
using System;
using Integration.Concepts;
using Integration.Components;
using Torvoza.Galtenix.Revit.Classes;
using Ninject;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.Components
{
    public class SystemComponentsScenario
    {
		public static IRevitCommandData CommandData { get; set; }

		public static UIDocument UIDocument { get; set; }

        public static IAttributeConfigurationExtended OccurrenceConfig { get; set; }

        public static Lazy<IAttributeConfigurationExtended> ArticleConfig { get; set; }

        public static IAttributeConfigurationExtended RoomConfig { get; set; }

        public static IAttributeConfigurationExtended SpaceConfig { get; set; }

		public static IModelledInstancesRepository<RevitInstance> ModelledInstancesRepository { get; set; }
		
    }
}
