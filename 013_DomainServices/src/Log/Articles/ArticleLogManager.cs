using Domain.DynGui;
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Log.Articles
{
    /// <summary>
    /// Provide access to article logs.
    /// </summary>
    public class ArticleLogManager
    {
        private readonly Func<WindowCache> dynGuiCache;

        public ArticleLogManager(Func<WindowCache> dynGuiCache)
        {
            this.dynGuiCache = dynGuiCache;
        }

        /// <summary>
        /// Get all log entries for a specific article.
        /// </summary>
        /// <param name="articleId"></param>
        /// <param name="executer"></param>
        /// <param name="project"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public IEnumerable<ILogEntry> GetLogsForArticleId(int articleId, ISqlExecuter executer, IProject project, ArticleLogManagerGetLogOptions options)
        {
            var allManagers = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCoreAndSpecification)
            {
                // HasActionAndField is turned on for log_article, so its rows carry their own
                // action and field. Core and specification changes both come from this single
                // table.
                var recordMgr = new LegacyLogRelationAnalyzer(dynGuiCache(), "article_id", "log_article")
                                {Settings = {HasActionAndField = true}};
                allManagers.Add(recordMgr);
            }

            // At most one source exists here, but the same sort keeps articles consistent with the
            // other logs. If neither flag is set, the result is empty.
            return allManagers.SelectMany(lm => lm.GetById(articleId, executer)).OrderByDescending(l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
        }
    }

    /// <summary>
    /// Provide options for the article log manager.
    /// </summary>
    public class ArticleLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCoreAndSpecification { get; set; }
    }
}
