/*
 * Feeds the property dialog for one or more sub articles. Each sub article gets its own
 * displayable properties provider, but the property group layout comes from the first provider
 * alone. The constructor passes the input through ThrowIfNullOrEmpty, copies it to a list and
 * builds the providers. The dialog then reads title, groups, providers and entities from these
 * fields. EnsureAllDataIsLoaded reloads the stored sub articles through a SubArticleMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Torvoza.Galtenix.Library;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    public class SubArticlePropertyDialogDataProvider : Desktop.Common.Property.IPropertyDialogDataProvider
    {
        private readonly IList<SubArticle> subArticles;
        private readonly IList<IDisplayablePropertiesProvider> displayProps;
        private readonly IDisplayablePropertiesGroupCollection groupProps;

        public SubArticlePropertyDialogDataProvider(IEnumerable<SubArticle> subArticles)
        {
            subArticles.ThrowIfNullOrEmpty("subArticles");
            this.subArticles = subArticles.ToList();

            // One provider per sub article, in input order, so the first provider belongs to the
            // first sub article.
            this.displayProps = subArticles.Select(sub => DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(sub)).ToList();
            // If no providers were built, groupProps stays null and PropertiesGroupCollection
            // returns null.
            if (this.displayProps.Any())
            {
                this.groupProps = this.displayProps.First()
                                                   .GetDisplayablePropertiesGroupCollection();
            }
        }

        public bool IsMultiEdit
        {
            // For example, two sub articles give true, and Title then returns the multiple-items
            // text.
            get { return this.subArticles.Count() > 1; }
        }

        public string Title
        {
            get
            {
                if (this.IsMultiEdit)
                {
                    return Torvoza.Galtenix.Language.Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
                }

                // With exactly one sub article, the title is that sub article's provider label;
                // the empty string is returned only for an empty list.
                if (this.subArticles.Count() == 1)
                {
                    return this.displayProps.First().Label;
                }

                return string.Empty;
            }
        }

        public bool FocusFirstEditable
        {
            get { return true; }
        }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get { return this.groupProps; }
        }

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            return this.displayProps;
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return this.subArticles;
        }

        public void EnsureAllDataIsLoaded()
        {
            // A new builder and SqlExecuter are created on each call, and Reload acts on the
            // stored list's items.
            DbItemBuilderCommon<SubArticle> builder = new DbItemMapperBuilderBase<SubArticle>(new SubArticleMapper(), new SqlExecuter());
            builder.Reload(this.subArticles);
        }
    }
}
