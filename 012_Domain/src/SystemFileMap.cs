using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a system and a file.
    /// </summary>
    public class SystemFileMap : DbParametricItem
    {
        /// <summary>
        /// The system.
        /// </summary>
        public System System
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public SystemFile File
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
            // each system it is attached to.
            get;
            set;
        }
    }
}
