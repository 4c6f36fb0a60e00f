/*
 * Loads the files attached to an article. It reads only the requested attributes, resolving each
 * to a mapped property and fetching the rows through the article's own file filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.File
{
    public class ArticleFileService : IArticleFileService
    {
        private readonly IDbItemMapperBuilder<ArticleFile> articleFileBuilder;
        private readonly IItemPropertyMapper articleFilePropertyMapper;

        public ArticleFileService(IDbItemMapperBuilder<ArticleFile> articleFileMapperBuilder, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            articleFileBuilder = articleFileMapperBuilder;
            // The property mapper is resolved once, for ArticleFile, and reused on every lookup.
            articleFilePropertyMapper = itemPropertyMapperFactory.Get(typeof (ArticleFile));
        }

        public IEnumerable<ArticleFile> GetFilesFor(Article article, IList<AttributeDefinition> attributesDefinitionsToLoad)
        {
            ThrowIfNoArticle(article);

            // Each definition's StringId is resolved recursively, so nested properties can be
            // requested. The result keeps the caller's order.
            var defsToLoad = attributesDefinitionsToLoad.Select(def => articleFilePropertyMapper.GetPropertyRecursiveById(def.StringId)).ToList();
            // article.FilesFilter restricts the query to this article's files.
            return articleFileBuilder.GetItems(defsToLoad, article.FilesFilter);
        }

        private static void ThrowIfNoArticle(Article article)
        {
            if (article == null) { throw new ArgumentNullException("article"); }
        }
    }
}
