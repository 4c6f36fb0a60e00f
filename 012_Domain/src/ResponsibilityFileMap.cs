using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a responsibility and a file.
    /// </summary>
    public class ResponsibilityFileMap : DbParametricItem
    {
        /// <summary>
        /// The responsibility.
        /// </summary>
        public Responsibility Responsibility
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public ResponsibilityFile File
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
            // each responsibility it is attached to.
            get;
            set;
        }
    }
}
