using System.Collections.Generic;
using Desktop.Articles.Commands;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Services;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Articles.PropertyPane
{
    /// <summary>
    /// Shows each sub item category as a property of the item (its sub of that category), set
    /// through the sub item command; categories with an item level also offer that level's items in
    /// a drop-down. Changed values are written by SetSubAsProperty when the item is saved.
    /// </summary>
    public class SubsAsProperties
    {
        private readonly DbParametricItemDisplayablePropertiesProvider<Article> provider;
        private readonly ICommandFactory commandFactory;
        private readonly IDbItemBuilder<Article> articleBuilder;
        private readonly SetSubAsProperty setSubAsProperty;
        private List<KeyValuePair<SubArticleCategory, AttributeDefinition>> subArticleCategoryDefs;

        public SubsAsProperties(DbParametricItemDisplayablePropertiesProvider<Article> provider, ICommandFactory commandFactory,
            IDbItemPersisterFactory persisterFactory, IMessageBoxService messageBoxService, IDbItemBuilder<Article> articleBuilder,
            IDbItemBuilder<Occurrence> occurrenceBuilder)
        {
            this.provider = provider;
            this.commandFactory = commandFactory;
            this.articleBuilder = articleBuilder;
            setSubAsProperty = new SetSubAsProperty(persisterFactory);
        }

        public bool Save(Article article)
        {
            setSubAsProperty.Save(article);
            return true;
        }

        /// <summary>
        /// Built once per instance, from the sub item categories the item mapper's settings hold.
        /// </summary>
        public IEnumerable<KeyValuePair<SubArticleCategory, AttributeDefinition>> GetSubCategoryDefinitions(IItemPropertyMapper<Article> mapper)
        {
            if (subArticleCategoryDefs != null)
            {
                return subArticleCategoryDefs;
            }

            subArticleCategoryDefs = new List<KeyValuePair<SubArticleCategory, AttributeDefinition>>();
            var group = Language.GetLang("LANG_SUB_ARTICLE_AS_PROPERTY_GROUP_NAME");
            foreach (var category in ((ArticlePropertyMapper)mapper).Settings.SubArticleCategories)
            {
                var type = category;
                var command = commandFactory.Create<SetSubArticleCommand>();
                var definition = type.ArticleLevel == null
                    ? provider.DisplayablePropertyBuilder.GetCommandAttribute<Article>(type, mapper, type.Name, group, command, sub => sub.Label)
                    : provider.DisplayablePropertyBuilder.GetCommandAttributeWithDropDown<Article>(type, mapper, type.Name, group, command, sub => sub.Label,
                        articles => GetArticlesOnLevel(type.ArticleLevel), true);

                // Values go through SetSubAsProperty, which saves a changed sub after clearing the old one.
                provider.OverrideSetValue(definition, (d, article, value) => setSubAsProperty.SetValue(d, article, type, value));
                subArticleCategoryDefs.Add(new KeyValuePair<SubArticleCategory, AttributeDefinition>(type, definition));
            }

            return subArticleCategoryDefs;
        }

        private IList<Article> GetArticlesOnLevel(ArticleLevel level)
        {
            var filter = new DbFilter("article.level_id = :level_id", new KeyValuePair<string, object>("level_id", level.Id));
            return articleBuilder.GetItems(articleBuilder.GetDefaultAttributeDefinitions(), filter, 0, 0,
                new OrderByCollection { new OrderByDescription("article_func_no", OrderByDirection.Descending) });
        }
    }
}
