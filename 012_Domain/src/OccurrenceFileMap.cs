using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of an occurrence and a file.
    /// </summary>
    public class OccurrenceFileMap : DbParametricItem
    {
        /// <summary>
        /// The occurrence.
        /// </summary>
        public Occurrence Occurrence
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public OccurrenceFile File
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
            // each occurrence it is attached to.
            get;
            set;
        }
    }
}
