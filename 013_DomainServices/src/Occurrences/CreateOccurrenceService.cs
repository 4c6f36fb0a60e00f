/*
 * Creates and saves a new occurrence for an article, taking priority, owner and project id from
 * the settings provider. The id overload turns the id into an article through a resolver delegate,
 * then uses the same save path as the article overload.
 */
using System;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Occurrences
{
    public partial class CreateOccurrenceService : ICreateOccurrenceService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IOccurrenceSettingsProvider settings;
        private readonly ResolveItemIdToObject resolveItemId;

        public CreateOccurrenceService(ISqlExecuter sqlExecuter, IOccurrenceSettingsProvider settings, ResolveItemIdToObject resolveItemId = null)
        {
            this.sqlExecuter = sqlExecuter;
            this.settings = settings;
            // When no resolver is passed, one is built by calling ei with the executer.
            Func<ISqlExecuter, ResolveItemIdToObject> defaultResolver = ei;
            this.resolveItemId = resolveItemId ?? defaultResolver(sqlExecuter);
        }

        public Occurrence AddOccurrence(int articleId, int quantity)
        {
            // The as cast gives null when the resolved object is not an Article, and that null is
            // passed on as the article.
            var article = resolveItemId(articleId) as Article;
            return AddOccurrence(article, quantity);
        }

        public Occurrence AddOccurrence(Article article, int quantity)
        {
            var occurrence = new Occurrence
            {
                Article = article,
                Quantity = quantity,
                Priority = settings.GetPriority(),
                Owner = settings.GetOwner(),
                ProjectId = settings.GetProjectId()
            };
            
            var persister = new DbItemPersisterBase<Occurrence>(new OccurrenceMapper(), this.sqlExecuter);
            var succss = persister.Save(occurrence);
            // A failed save returns null, so callers never get back an occurrence that was not
            // stored.
            if (!succss) return null;
            
            return occurrence;
        }
    }
}
