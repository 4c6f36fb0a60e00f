/*
 * Provides the occurrence attribute configuration for the Revit plugin. The builder registers
 * under type "revit-occurrence" with the project's room-article occurrence builder and
 * Key.OccurrenceConfiguration prefixed with "revitplugin-". When asked for a pre-built
 * configuration, it returns a default whose single element links "unique_quantity_id" to a
 * parameter named "galtenix_occurrence_id" with direction Up.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Classes.Registry;

    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
        public DefaultOccurrenceConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, OccurrenceConfigurationBuilder.Type)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("unique_quantity_id", "galtenix_occurrence_id", AttributeConfigurationElementDirection.Up),
                             };

            return answer;
        }
    }

    public class OccurrenceConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// The builder's base call and the default configuration's base call both use this
        /// constant, which keeps the two under the same type key.
        /// </summary>
        public const string Type = "revit-occurrence";

        /// <summary>
        /// The project must be non-null, because its RoomArticleOccurrenceBuilder is read in the
        /// base call.
        /// </summary>
        public OccurrenceConfigurationBuilder(CSProject project)
            : base(Type, project, project.RoomArticleOccurrenceBuilder, Key.OccurrenceConfiguration.WithPrefix("revitplugin-"))
        {
        }

        /// <summary>
        /// Passes this builder and its GaltenixAttributeManager along with the given external
        /// manager, so the default configuration shares the builder's database attribute manager.
        /// </summary>
        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultOccurrenceConfiguration(this, manager, this.GaltenixAttributeManager);
        }
    }
}
