/*
 * Builds hierarchical sub-article rows. The builder queries article_subs under the alias
 * article_sub_article and adds two runtime columns: depth, and the row id read as a string.
 * CreateFor wraps each loaded SubArticle in a row carrying those values, falling back to depth 1
 * and a ParentId|SubId sort string when a value is missing. It also sets each SubArticle's
 * read-only flag while wrapping it.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace SYVARO.Articles.ViewModels.Rows
{
    public class HierarcialSubViewModelFactory
    {
        private readonly DbSelectAttributeDefinition depthAttribute;

        private readonly DbSelectAttributeDefinition sortStringAttribute;

        private readonly HierarcialSubArticleBuilder builder;

        public HierarcialSubViewModelFactory()
        {
            // Depth is read as an int with no table prefix; rows lacking it count as top level.
            depthAttribute = new DbSelectAttributeDefinition(string.Empty,
                                                         "depth",
                                                         "depth",
                                                         new Infrastructure.AttributeType(Infrastructure.AttributeDataType.Int));
            // The id column is qualified with the article_sub_article alias declared in the
            // builder's FromPart and typed as a database string, so its value serves directly as
            // the row's SortString.
            sortStringAttribute = new DbSelectAttributeDefinition(string.Empty,
                                                         "article_sub_article.id",
                                                         "id",
                                                         new Infrastructure.AttributeType(Infrastructure.AttributeStorageType.Database,
                                                                                          Infrastructure.AttributeDataType.String));

            builder = new HierarcialSubArticleBuilder();
            builder.WithRuntimeAttribute(depthAttribute);
            builder.WithRuntimeAttribute(sortStringAttribute);
        }

        public HierarcialSubArticleBuilder Builder
        {
            get { return builder; }
        }

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(Article article,
                                                                         List<DbAttributeDefinition> attributesInList)
        {
            // The query is narrowed by the article's own SubsFilter and asks for the
            // visible-column attributes; ToList makes it run at once rather than lazily.
            return
                CreateFor(
                          builder.Filter(article.SubsFilter)
                                 .WithAttributes(attributesInList)
                                 .Get())
                    .ToList();
        }

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(IEnumerable<SubArticle> subArticles)
        {
            var result = new List<HierarchicalSubArticleRowViewModel>();
            foreach (var subArticle in subArticles)
            {
                var hierarchicalSub = new HierarchicalSubArticleRowViewModel()
                {
                    Item = subArticle,
                    Depth = GetDepthValueForItem(subArticle),
                    SortString = GetSortString(subArticle),
                };                

                // Only direct subs (depth 1) stay editable, and only when the parent is editable
                // and the sub has no category; a depth 2 row, for example, is read-only whatever
                // its parent is.
                subArticle.IsReadOnly = hierarchicalSub.Depth > 1
                                        || subArticle.Parent.IsReadOnly
                                        || subArticle.HasCategory;

                result.Add(hierarchicalSub);
            }

            return result;
        }

        private string GetSortString(SubArticle subArticle)
        {
            // For a parent with Id 10 and a sub with Id 25 the fallback is "10|25", a two-segment
            // path the sorter can split.
            var sortString = subArticle.Parent.Id + "|" + subArticle.Sub.Id;
            if (subArticle.HasAttribute(sortStringAttribute))
            {
                sortString = (string)subArticle.GetValue(sortStringAttribute);
            }

            return sortString;
        }

        private int GetDepthValueForItem(SubArticle subArticle)
        {
            int depthValue = 1;

            if (subArticle.HasAttribute(depthAttribute))
            {
                depthValue = (int)subArticle.GetValue(depthAttribute);
            }

            return depthValue;
        }
    }

    public class HierarcialSubArticleBuilder : Torvoza.Galtenix.ORM.DbItemMapperBuilder<SubArticle>
    {
      public HierarcialSubArticleBuilder()
        {
            FromPart = " FROM article_subs article_sub_article";
        }
    }
}
