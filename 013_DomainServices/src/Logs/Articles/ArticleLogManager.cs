/*
 * Collects the log entries of one article from the enabled log sources and returns them newest
 * first. The only source is the legacy relation analyzer over log_article, added when GetAll or
 * GetCoreAndSpecification is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.Data;

namespace Domain.Services.Logs.Articles
{
	public class ArticleLogManager
	{
		readonly Func<WindowCache> dynGuiCache;

		public ArticleLogManager(Func<WindowCache> dynGuiCache)
		{
			this.dynGuiCache = dynGuiCache;
		}
		
		public IEnumerable<ILogEntry> GetLogsForArticleId(int articleId, ISqlExecuter executer, ArticleLogManagerGetLogOptions options)
		{
			var logPartDescriptionManagers = new List<ILogPartDescriptor>();

			if (options.GetAll || options.GetCoreAndSpecification)
			{
				// The window cache is fetched through the delegate on each call; rows are matched
				// by article_id.
				var logRelationXToArticleManager = new LegacyLogRelationAnalyzer(dynGuiCache(), "article_id", "log_article") { Settings = { HasActionAndField = true} };
				logPartDescriptionManagers.Add(logRelationXToArticleManager);
			}
			
			// With neither option set, the result is empty; entries with the same time are ordered
			// by action, then field.
			return logPartDescriptionManagers.SelectMany(lm => lm.GetById(articleId, executer)).OrderByDescending(
				l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
		}
	}

	public class ArticleLogManagerGetLogOptions
	{
		public bool GetAll { get; set; }
		public bool GetCoreAndSpecification { get; set; }
	}
}
