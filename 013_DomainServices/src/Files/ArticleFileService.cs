/*
 * Creates and loads files attached to articles. Create checks the article list, lets the inherited
 * generic Create check name and path and set up the entity, then links the articles. Both query
 * methods turn the requested attribute definitions into mapped properties through the same
 * ArticleFile property mapper. They pass those properties with a filter to the shared item
 * builder, so only the requested properties are loaded.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Files
{
    public sealed class ArticleFileService : AbstractFileServiceBase, IArticleFileService
    {
        private readonly IDbItemBuilder<ArticleFile> articleFileBuilder;
        private readonly IItemPropertyMapper articleFilePropertyMapper;

        public ArticleFileService( IDbItemBuilder<ArticleFile> articleFileMapperBuilder, IItemPropertyMapperFactory itemPropertyMapperFactory )
        {
            this.articleFileBuilder = articleFileMapperBuilder;
            // Resolved once per service instance and shared by both query methods.
            this.articleFilePropertyMapper = itemPropertyMapperFactory.Get( typeof( ArticleFile ) );
        }

        /// <summary>
        /// Create new <see cref="ArticleFile"/> for further saving.
        /// </summary>
        public ArticleFile Create( string name, string path, IEnumerable<Article> entities )
        {
            // The article list is checked before any file is built, so an empty list throws
            // instead of producing a file with no links.
            entities.ThrowIfNullOrEmpty( nameof( entities ) );

            var file = Create<ArticleFile>( name, path );

            file.Articles.AddRangeUnique( entities );

            return file;
        }

        /// <summary>
        /// Get files for specific article.
        /// Only a list of item id is returned first. Attributes to load next can be specified.
        /// </summary>
        public IEnumerable<ArticleFile> GetFilesFor( Article article, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad )
        {
            article.ThrowIfNull( nameof( article ) );

            // Each definition is looked up by its StringId, nested properties included; ToList
            // runs every lookup now, so an unknown id surfaces here rather than inside the
            // builder.
            var attributes = attributesDefinitionsToLoad.Select( def => articleFilePropertyMapper.GetPropertyRecursiveById( def.StringId ) )
                .ToList();

            // The article supplies its own FilesFilter, so which files belong to it is decided by
            // Article, not by this service.
            return articleFileBuilder.GetItems( attributes, article.FilesFilter );
        }

        /// <summary>
        /// Finds files attached to by file name (not article).
        /// </summary>
        /// <param name="attributesDefinitionsToLoad">Properties of the returned <see cref="ArticleFile"/>.</param>
        public IEnumerable<ArticleFile> GetFilesByName( string fileName, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad )
        {
            var attributes = attributesDefinitionsToLoad.Select( def => articleFilePropertyMapper.GetPropertyRecursiveById( def.StringId ) )
                .ToList();

            // Matches the document_name column and keeps only file ids that appear in
            // article_file_map, meaning files linked to at least one article; fileName is sent as
            // a bound parameter, not spliced into the SQL.
            var filter = new DbFilter( "fileid IN (SELECT fileid from article_file_map) AND document_name = :document_name",
                new ParamDictionary
                {
                    { "document_name", fileName }
                } );
            return articleFileBuilder.GetItems( attributes, filter );
        }
    }
}
