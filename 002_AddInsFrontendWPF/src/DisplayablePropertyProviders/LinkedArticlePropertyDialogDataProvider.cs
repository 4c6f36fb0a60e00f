/*
 * Supplies a property dialog with one article and one linked-article properties provider, in
 * single-edit mode. The constructor loads the article into the provider, so Title and
 * PropertiesGroupCollection read from that article. EnsureAllDataIsLoaded later reloads the
 * article through the item builder.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public class LinkedArticlePropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly Article article;
        private readonly LinkedArticleDisplayablePropertiesProvider provider;
        private readonly IDbItemBuilder<Article> dbItemMapperBuilder;

        public LinkedArticlePropertyDialogDataProvider(Article article, LinkedArticleDisplayablePropertiesProvider propertiesProvider, IDbItemBuilder<Article> dbItemMapperBuilder)
        {
            this.article = article;
            this.dbItemMapperBuilder = dbItemMapperBuilder;
            this.provider = propertiesProvider;

            // Load runs in the constructor, before any dialog member can be read.
            this.provider.Load(this.article);
        }

        public bool IsMultiEdit => false;
        public string Title => provider.Label;
        public bool FocusFirstEditable => true;
        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection => this.provider.GetDisplayablePropertiesGroupCollection();

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            return new List<IDisplayablePropertiesProvider>{provider};
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return new List<DbParametricItem>{article};
        }

        public void EnsureAllDataIsLoaded()
        {
            // Only the provider's definitions that are AttributeDefinition instances reach Reload;
            // OfType drops every other kind of displayable property definition.
            this.dbItemMapperBuilder.Reload(this.article, this.provider.GetDisplayablePropertyDefinitions().OfType<Infrastructure.ORM.Attribute.AttributeDefinition>().ToList());
        }
    }
}
