using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a RoomLevel and a file.
    /// </summary>
    public class RoomLevelFileMap : DbParametricItem
    {
        /// <summary>
        /// The RoomLevel.
        /// </summary>
        public RoomLevel RoomLevel
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public RoomLevelFile File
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
            // each room level it is attached to.
            get;
            set;
        }
    }
}
