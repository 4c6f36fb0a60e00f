/*
 * Collects the results of an import run. The persister reports each created article and article
 * level through NewArticleAdded and NewArticleLevelAdded, which keep them in order in lists
 * created by the constructor. Callers set the system and component counters directly.
 */
using System.Collections.Generic;
using Domain;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;

namespace Integration.IFCImport.Systems.Model
{
    public class MidafenImportLogger : MsgLoggerBase, IImportComponentPersisterLogger, IImportArticlePersisterLogger
    {
        #region Constructors / impementations

        public MidafenImportLogger()
        {
            AddedArticles = new List<Article>();
            AddedArticleLevels = new List<ArticleLevel>();
        }

        #endregion Constructors / impementations

        #region Public properties

        public int NoSystemsImported { get; set; }
        public int NoComponentsImported { get; set; }
        public IList<Article> AddedArticles { get; private set; }
        public IList<ArticleLevel> AddedArticleLevels { get; private set; }
        public int NoComponentsUpdated { get; set; }

        public override int AffectedRows
        {
            get
            {
                // Added articles and article levels are not counted. For example, 2 systems
                // imported, 5 components imported and 3 components updated give 10.
                return NoSystemsImported + NoComponentsImported + NoComponentsUpdated;
            }
        }

        #endregion

        #region Public methods

        public void NewArticleAdded(Article article)
        {
            AddedArticles.Add(article);
        }

        public void NewArticleLevelAdded(ArticleLevel articleLevel)
        {
            AddedArticleLevels.Add(articleLevel);
        }

        #endregion Public methods
    }
}
