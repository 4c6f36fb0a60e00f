/*
 * Defines the "article" attribute configuration builder, binding the current project and its
 * article builder to the article configuration key. The current project instance must exist before
 * construction.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ArticleAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static string Type = "article";

        public ArticleAttributeConfigurationBuilder() : base(Type, CSProject.CurrentInstance, CSProject.CurrentInstance.ArticleBuilder, Key.ArticleConfiguration) {}

        /// <summary>
        /// Supplies the default article configuration, pairing the given external manager with the
        /// inherited Galtenix attribute manager.
        /// </summary>
        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager) {
            return new DefaultArticleAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
