/*
 * Creates StorageArticle instances that share one set of article reader, level reader, property
 * mapper and persister, built once per factory. Create replaces omitted attribute and
 * responsibility lists with empty sequences, so StorageArticle always receives non-null
 * collections.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes
{
    public class PlannedArticleStorageProxyFactory
    {
        private readonly DbItemMapperBuilder<global::Domain.Article> readerArticle;
        private readonly DbItemMapperBuilder<global::Domain.ArticleLevel> readerArticleLevel;
        private readonly IItemPropertyMapper<global::Domain.Article> mapper;
        private readonly DbItemPersister<global::Domain.Article> writerArticle;

        /// <summary>
        /// The collaborators are created once here, so every StorageArticle returned by Create uses
        /// the same reader, mapper and persister instances.
        /// </summary>
        public PlannedArticleStorageProxyFactory()
        {
            readerArticle = new DbItemMapperBuilder<global::Domain.Article>();
            readerArticleLevel = new DbItemMapperBuilder<global::Domain.ArticleLevel>();
            mapper = LegacyItemPropertyMapperFactory.Create<global::Domain.Article>();
            writerArticle = new DbItemPersister<global::Domain.Article>(null);
        }

        public StorageArticle Create(
            IAttributeDefinition keyAttribute,
            IEnumerable<AttributeDefinition> attributesToLoad = null,
            IEnumerable<string> responsibilities = null)
        {
            // An empty responsibilities sequence makes LoadBy skip the responsibility filter. An
            // empty attribute list still loads the key, parent/child id and responsibility code
            // attributes.
            return new StorageArticle(
                keyAttribute,
                attributesToLoad ?? Enumerable.Empty<AttributeDefinition>(),
                responsibilities ?? Enumerable.Empty<string>(),
                readerArticle,
                readerArticleLevel,
                mapper,
                writerArticle);
        }
    }
}
