using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a room template and a file.
    /// </summary>
    public class RoomTemplateFileMap : DbParametricItem
    {
        /// <summary>
        /// The room template.
        /// </summary>
        public RoomTemplate RoomTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public RoomTemplateFile File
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
            // each room template it is attached to.
            get;
            set;
        }
    }
}
