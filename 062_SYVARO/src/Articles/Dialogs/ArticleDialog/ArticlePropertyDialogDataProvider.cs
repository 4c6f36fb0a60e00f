/*
 * Feeds the article dialog's property editor for one existing article, always in single-edit mode
 * with focus on the first editable field. One ArticleDisplayablePropertiesProvider, created in the
 * constructor, serves the title, the grouped definitions and the providers list.
 * EnsureAllDataIsLoaded reloads the article's values for those of the provider's definitions that
 * are attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using SYVARO.PropertyPane.Provider.DbParametricItem;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class ArticlePropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly Article article;
        private readonly ArticleDisplayablePropertiesProvider provider;

        public bool IsMultiEdit { get { return false; } }
        public string Title { get { return provider.Label; } }
        public bool FocusFirstEditable { get { return true; } }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                // A new mapper is created on each read, while the grouping itself comes from the
                // shared provider.
                var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>();
                return provider.GetDisplayablePropertiesGroupCollection(mapper);
            }
        }

        public ArticlePropertyDialogDataProvider(Mediator scope, Article article)
        {
            this.article = article;
            provider = new ArticleDisplayablePropertiesProvider(scope, this.article);
        }

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            return new List<IDisplayablePropertiesProvider> { provider };
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return new List<DbParametricItem> { article };
        }

        public void EnsureAllDataIsLoaded()
        {
            var itemBuilder = new Torvoza.Galtenix.ORM.DbItemMapperBuilder<Article>();
            // OfType keeps only AttributeDefinition entries, so other kinds of definitions are not
            // passed to Reload.
            itemBuilder.Reload(article, provider.GetDisplayablePropertyDefinitions().OfType<AttributeDefinition>().ToList());
        }
    }
}
