/*
 * Adapts one item and its displayable-properties provider to the property dialog's data interface.
 * Every collection it returns holds just that one item or provider, and the full data is fetched
 * on demand.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// Supplies one item and its displayable properties to the item dialog's property page, never in
    /// multi-edit mode.
    /// </summary>
    public class ArticlePropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly Article article;
        private readonly IDisplayablePropertiesProvider provider;
        private readonly DbItemBuilder<Article> builder;

        public ArticlePropertyDialogDataProvider(Article article, IDisplayablePropertiesProvider provider, DbItemBuilder<Article> builder)
        {
            this.article = article;
            this.provider = provider;
            this.builder = builder;
            // The provider is loaded with the item here, so Title and the property groups are
            // available right after construction.
            this.provider.Load(article);
        }

        public bool IsMultiEdit => false;

        public string Title => provider.Label;

        public bool FocusFirstEditable => true;

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection => provider.GetDisplayablePropertiesGroupCollection();

        /// <summary>
        /// Each of these returns a list with a single element, which matches the fixed single-edit
        /// mode.
        /// </summary>
        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders() => new List<IDisplayablePropertiesProvider> { provider };

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay() => new List<DbParametricItem> { article };

        public void EnsureAllDataIsLoaded()
        {
            // Reloads the item through the builder, limited to the attribute definitions the
            // provider displays.
            builder.Reload(article, provider.GetAttributeDefinitions().ToList());
        }
    }
}
