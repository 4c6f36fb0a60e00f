/*
 * Supplies the default attribute mapping for article items under the type key "article",
 * overriding LoadConfigElements to return three mapping elements.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    // ReSharper disable once InconsistentNaming
    internal class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, "article")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The room-type defaults name their Revit side by a BuiltInParameter reference, but
            // these name it by plain parameter text. The id element carries direction Up, while
            // the number and name elements carry Both.
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("article_id", "galteNix Id", AttributeConfigurationElementDirection.Up),
                                 this.AddElement("article_func_no", "galteNix FF&E no", AttributeConfigurationElementDirection.Both),
                                 this.AddElement("name", "galteNix FF&E name", AttributeConfigurationElementDirection.Both),
                             };

            return answer;
        }
    }
}
