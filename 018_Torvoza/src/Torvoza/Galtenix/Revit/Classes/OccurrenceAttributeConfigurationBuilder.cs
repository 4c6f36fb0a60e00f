/*
 * Configures the attribute-configuration builder for Revit occurrences. It fixes the type key and
 * takes every dependency from the current project.
 */
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Addins.Classes;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class OccurrenceAttributeConfigurationBuilder : AttributeConfigurationBuilder, IOccurrenceAttributeConfigurationBuilder
    {
        public const string TYPE = "revit-occurrence";

        /// <summary>
        /// Every dependency is read from ProjectBase.CurrentInstance, so a current project must
        /// exist before construction. The registry key gets the "revitplugin-" prefix.
        /// </summary>
        public OccurrenceAttributeConfigurationBuilder() :
                base(TYPE, ProjectBase.CurrentInstance, ProjectBase.CurrentInstance.RoomArticleOccurrenceBuilder, Registry.Key.OccurrenceConfiguration.WithPrefix("revitplugin-"), ProjectBase.CurrentInstance.CurrentUser) { }

        /// <summary>
        /// Binds the default configuration to this builder and to its GaltenixAttributeManager.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultOccurrenceConfiguration(this, manager, this.GaltenixAttributeManager);
        }
    }
}
