/*
 * Builds hierarchical sub-article rows. The constructor defines two runtime select attributes:
 * depth, and the aliased id column read as a string. It registers both on its own
 * HierarchicalSubArticleBuilder, so queries made through Builder return them alongside the listed
 * attributes. CreateFor turns each sub-article into a row with a depth and a sort string, falling
 * back to depth 1 and "parentId|subId" when an attribute is absent. It also sets each
 * sub-article's read-only flag from its depth and permission.
 */
namespace Desktop.Articles.ViewModels.Rows
{
    using System.Collections.Generic;
    using System.Linq;

    using Domain;

    using Infrastructure;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public class HierarchicalSubViewModelFactory
    {
        private readonly DbSelectAttributeDefinition depthAttribute;
        private readonly DbSelectAttributeDefinition sortStringAttribute;
        private readonly HierarchicalSubArticleBuilder builder;

        public HierarchicalSubViewModelFactory(
           IDbItemMapper<SubArticle> dbItemMapper,
            ISqlExecuter sqlExecuter)
        {
            this.depthAttribute = new DbSelectAttributeDefinitionBuilder<SubArticle>("depth", "depth").WithLabel(Languages.Language.Empty).WithAttributeType(new AttributeType(AttributeDataType.Int)).Build();
            // Reads article_sub_article.id as a string. The alias must match the FROM part of
            // HierarchicalSubArticleBuilder.
            this.sortStringAttribute = new DbSelectAttributeDefinitionBuilder<SubArticle>("id", "article_sub_article.id").WithLabel(Languages.Language.Empty).WithAttributeType(new AttributeType(default(AttributeStorageType), AttributeDataType.String)).Build();

            this.builder = new HierarchicalSubArticleBuilder(dbItemMapper, sqlExecuter);
            // Registered once per factory, so every query made through Builder includes both
            // attributes.
            this.builder.WithRuntimeAttribute(this.depthAttribute);
            this.builder.WithRuntimeAttribute(this.sortStringAttribute);
        }

        public HierarchicalSubArticleBuilder Builder
        {
            get
            {
                return this.builder;
            }
        }

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(DbFilter filter, List<DbAttributeDefinition> attributesInList)
        {
            // The caller's filter and list attributes are combined with the runtime depth and sort
            // attributes registered in the constructor.
            return
                this.CreateFor(this.builder.Filter<SubArticle>(filter).WithAttributes(attributesInList).Get())
                    .ToList();
        }

        public IEnumerable<HierarchicalSubArticleRowViewModel> CreateFor(IEnumerable<SubArticle> subArticles)
        {
            var resultList = new List<HierarchicalSubArticleRowViewModel>();
            foreach (SubArticle sub in subArticles)
            {
                // The loop sets IsReadOnly on the SubArticle object itself, not only on the row,
                // so the flag stays on that object for any other code that holds it.
                var row = new HierarchicalSubArticleRowViewModel { Item = sub, Depth = this.GetDepthValueForItem(sub), SortString = this.GetSortString(sub) };
                // Rows deeper than the first level are always read-only; first-level rows are
                // read-only when the sub's user permission is more limited than Edit (a higher number).
                sub.IsReadOnly = row.Depth > 1 || sub.Sub.UserPermission > PermissionLevel.Edit;

                resultList.Add(row);
            }

            return resultList;
        }

        private string GetSortString(SubArticle subArticle)
        {
            // Fallback for when the sort attribute was not loaded. For example, parent 10 and sub
            // 42 give "10|42", a single-level path.
            string result = subArticle.Parent.Id + "|" + subArticle.Sub.Id;

            if (subArticle.HasAttribute(this.sortStringAttribute))
            {
                result = (string)subArticle.GetValue(this.sortStringAttribute);
            }

            return result;
        }

        private int GetDepthValueForItem(SubArticle subArticle)
        {
            // Defaults to 1, so sub-articles loaded without the depth attribute are treated as
            // first-level rows and are locked only by permission.
            int result = 1;

            if (subArticle.HasAttribute(this.depthAttribute))
            {
                result = (int)subArticle.GetValue(this.depthAttribute);
            }

            return result;
        }
    }
}
