using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a room and a file.
    /// </summary>
    public class RoomFileMap : DbParametricItem
    {
        /// <summary>
        /// The room.
        /// </summary>
        public Room Room
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public RoomFile File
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
            // each room it is attached to.
            get;
            set;
        }
    }
}
