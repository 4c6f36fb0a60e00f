/*
 * Pairs Galtenix articles with external articles by handing both lists to the current external
 * data source's article object handler. Both inputs must be non-null and hold distinct items. A
 * connected data source is required before the handler is requested.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Integration.Concepts.ConnectionStatus;
using Domain;

namespace Integration.Concepts.ExternalDataSources.Articles
{
    public sealed class ExternalArticleMatcher
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public ExternalArticleMatcher(IExternalDataSourceRegistry externalDataSourceRegistry)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
        }

        public SyncMatchResult<IExternalArticle, Article> GetMatches(IEnumerable<Article> galtenixArticles, IEnumerable<IExternalArticle> externalArticles)
        {
            galtenixArticles.ThrowIfNull(nameof(galtenixArticles));
            galtenixArticles.ThrowIfNotDistinct(nameof(galtenixArticles));
            externalArticles.ThrowIfNull(nameof(externalArticles));
            externalArticles.ThrowIfNotDistinct(nameof(externalArticles));

            // GetCurrent itself throws when the remembered source has since disconnected; the
            // extension then checks the result for a connection.
            ExternalDataSourceExtensions.ThrowIfNotConnectedToExternalDataSource(this.externalDataSourceRegistry.GetCurrent());
            var dataSource = this.externalDataSourceRegistry.GetCurrent();
            var handler = dataSource.GetObjectHandler<Article, IExternalArticle>();
            return handler.GetMatchResult(galtenixArticles, externalArticles);
        }
    }
}
