/*
 * Declares article creation from a name, a component classification and a system classification. A
 * logger is notified of each new article and each new article level.
 */
using Domain;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportArticlePersister
    {
        Article ImportArticle(string name, ClassificationEntry classification, ClassificationEntry systemClassification, IImportArticlePersisterLogger logger);
    }

    public interface IImportArticlePersisterLogger
    {
        void NewArticleAdded(Article article);
        void NewArticleLevelAdded(ArticleLevel articleLevel);
    }
}
