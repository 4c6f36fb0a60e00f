/*
 * Supplies a property dialog with one or more sub-articles to edit. The constructor copies the
 * input into a list and runs the null-or-empty guard on it. It then asks the shared
 * displayable-properties provider manager for one provider per sub-article. The group layout is
 * taken from the first provider only, so in multi-edit every sub-article is shown with the first
 * one's grouping. EnsureAllDataIsLoaded passes each sub-article to the supplied builder's Reload.
 */
namespace Desktop.Articles.SubArticleDialog
{
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Property;

    using Domain;

    using Frontend.Controls.WPF.Property;

    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;

    public class SubArticlePropertyDialogDataProvider : IPropertyDialogDataProvider
    {
        private readonly List<SubArticle> subArticles;
        private readonly IList<IDisplayablePropertiesProvider> displayProps;
        private readonly IDisplayablePropertiesGroupCollection groupProps;
        private readonly IDbItemBuilder<SubArticle> dbItemMapperBuilder;

        public SubArticlePropertyDialogDataProvider(IEnumerable<SubArticle> subArticles, IDbItemBuilder<SubArticle> dbItemMapperBuilder)
        {
            this.subArticles = subArticles.AsList();
            // The guard runs on the copied list, after AsList, rather than on the incoming
            // sequence.
            this.subArticles.ThrowIfNullOrEmpty("subArticles");

            this.dbItemMapperBuilder = dbItemMapperBuilder;
            this.displayProps =
                this.subArticles.Select(sub => DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(sub))
                    .ToList();

            // If no providers were produced, groupProps stays null and PropertiesGroupCollection
            // returns null.
            if (this.displayProps.Any())
            {
                this.groupProps = this.displayProps.First().GetDisplayablePropertiesGroupCollection();
            }
        }

        public bool IsMultiEdit
        {
            get
            {
                // More than one sub-article switches the dialog into multi-edit mode, where Title
                // shows a generic caption instead of a single item's label.
                return this.subArticles.Count > 1;
            }
        }

        public string Title
        {
            get
            {
                if (this.IsMultiEdit)
                {
                    return Languages.Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
                }

                // With exactly one sub-article the title is that sub-article's provider label. The
                // empty string covers the case of an empty list.
                if (this.subArticles.Count() == 1)
                {
                    return this.displayProps.First().Label;
                }

                return string.Empty;
            }
        }

        public bool FocusFirstEditable
        {
            get
            {
                return true;
            }
        }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                return this.groupProps;
            }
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
            // Reloads happen one at a time in list order, each through the same builder.
            this.subArticles.ForEach(subArticle => this.dbItemMapperBuilder.Reload(subArticle));
        }
    }
}
