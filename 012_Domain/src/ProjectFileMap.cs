using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a project and a file.
    /// </summary>
    public class ProjectFileMap : DbParametricItem
    {
        /// <summary>
        /// The project.
        /// </summary>
        public ProjectEntity Project
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public ProjectFile File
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
            // each project it is attached to.
            get;
            set;
        }
    }
}
