using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of an article and a file.
    /// </summary>
    public class ArticleFileMap : DbParametricItem
    {
        /// <summary>
        /// The article.
        /// </summary>
        public Article Article
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public ArticleFile File
        {
            get;
            set;
        }

        /// <summary>
        /// The file's classification.
        /// </summary>
        public FileClassification Classification
        {
            // Each link carries its own classification, so one file can be classed differently for
            // each article it is attached to.
            get;
            set;
        }
    }
}
