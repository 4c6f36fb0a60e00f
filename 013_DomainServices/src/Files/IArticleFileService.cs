/*
 * Extends the file factory for Article and ArticleFile with two queries, one by owning article and
 * one by file name, each loading only the given attribute definitions.
 */
namespace Domain.Services.Files
{
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.ORM.Attribute;

    public interface IArticleFileService : IAbstractFileFactory<Article, ArticleFile>
    {
        IEnumerable<ArticleFile> GetFilesFor(Article article, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
        IEnumerable<ArticleFile> GetFilesByName(string fileName, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
