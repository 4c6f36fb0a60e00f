/*
 * Sets up the preset mapping for the "article" configuration type by pairing three literal
 * Galtenix attribute ids with external parameter names, then builds and validates them against the
 * external attribute manager. The article id is read into Galtenix, while the item number and item
 * name are written to the external application.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, Domain.Services.IItemCache itemCache)
            : base(galtenixAttributeManager, "article", itemCache)
        {
            this.AddElement("article_id", "galteNix Id", AttributeConfigurationElementDirection.ToGaltenix);
            this.AddElement("article_func_no", "galteNix Item no", AttributeConfigurationElementDirection.ToExternalApplication);
            this.AddElement("name", "galteNix Item name", AttributeConfigurationElementDirection.ToExternalApplication);

            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
