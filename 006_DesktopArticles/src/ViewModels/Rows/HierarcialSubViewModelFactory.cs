/*
 * Turns sub-article rows into hierarchical row view models that carry a nesting depth and a sort
 * key. The builder is set up once with two runtime columns, depth and article_sub_article.id. When
 * a row lacks either value, fallbacks fill it in. Each row is marked read-only by depth,
 * permission and category.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Articles.ViewModels.Rows
{
    public class HierarcialSubViewModelFactory
    {
        private readonly DbSelectAttributeDefinition depthAttribute;
        private readonly DbSelectAttributeDefinition sortStringAttribute;
        private readonly HierarcialSubArticleBuilder builder;

        public HierarcialSubViewModelFactory(IDbItemMapper<SubArticle> dbItemMapper, ISqlExecuter sqlExecuter)
        {
            this.depthAttribute = new DbSelectAttributeDefinition(string.Empty, "depth", "depth", new AttributeType(AttributeDataType.Int));
            // The alias article_sub_article must match the FROM part of
            // HierarcialSubArticleBuilder, or the column will not resolve.
            this.sortStringAttribute = new DbSelectAttributeDefinition(string.Empty, "article_sub_article.id", "id", new AttributeType(AttributeStorageType.Default, AttributeDataType.String));

            this.builder = new HierarcialSubArticleBuilder(dbItemMapper, sqlExecuter);
            this.builder.WithRuntimeAttribute(this.depthAttribute);
            this.builder.WithRuntimeAttribute(this.sortStringAttribute);
        }

        public HierarcialSubArticleBuilder Builder => this.builder;

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(Article article, List<DbAttributeDefinition> attributesInList)
        {
            // Loads the subs matching the article's SubsFilter with the requested list attributes,
            // and materializes the result into a list.
            return CreateFor(this.builder.Filter(article.SubsFilter).WithAttributes(attributesInList).Get()).ToList();
        }

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(IEnumerable<SubArticle> subArticles)
        {
            var result = new List<HierarchicalSubArticleRowViewModel>();
            foreach (SubArticle subArticle in subArticles)
            {
                var viewModel = new HierarchicalSubArticleRowViewModel
                {
                    Item = subArticle,
                    Depth = this.GetDepthValueForItem(subArticle),
                    SortString = this.GetSortString(subArticle)
                };
                // A row becomes read-only when it is nested below the first level, when the sub's
                // permission value is above IsGlobalAdmin, or when it has a category.
                subArticle.IsReadOnly = viewModel.Depth > 1 || subArticle.Sub.UserPermission > UserPermission.IsGlobalAdmin || subArticle.HasCategory;

                result.Add(viewModel);
            }

            return result;
        }

        private string GetSortString(SubArticle subArticle)
        {
            // The fallback key joins parent and sub ids. For example, parent 5 and sub 12 give
            // "5|12".
            var sortString = $"{subArticle.Parent.Id}|{subArticle.Sub.Id}";
            if (subArticle.HasAttribute(this.sortStringAttribute))
            {
                sortString = (string)subArticle.GetValue(this.sortStringAttribute);
            }

            return sortString;
        }

        private int GetDepthValueForItem(SubArticle subArticle)
        {
            // Rows without a depth value count as first-level rows, which keeps them editable
            // under the read-only rule.
            int depth = 1;
            if (subArticle.HasAttribute(this.depthAttribute))
            {
                depth = (int)subArticle.GetValue(this.depthAttribute);
            }

            return depth;
        }
    }
}
