namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System.Collections.Generic;
    using System.Linq;

    using Torvoza.Galtenix.Language;

    /// <summary>
    /// Represents a group of rooms that have the same function level attributes.
    /// A group of rooms will have one or more room level attributes
    /// </summary>
    public class GroupOfRoomsByLevel : IImportedRoomsContainer, IImportedLevelUnit
    {
        /// <summary>
        /// This is a backing field for ImportedRooms and a caching mechanism
        /// </summary>
        private readonly IList<IImportedItem> importedRooms;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupOfRoomsByLevel"/> class.
        /// </summary>
        /// <param name="levelNumber">
        /// A number of a group of rooms that will be used to find a common room function level for a group 
        /// </param>
        /// <param name="levelName">
        /// A name of a group of rooms that will be used to find a common room function level for a group 
        /// </param>
        /// <param name="importedRooms">
        /// A list of rooms that belongs to this group of rooms
        /// </param>
        /// <param name="parentLevelUnit">
        /// A parent level unit of rooms. This is an existing group of rooms that is a parent for this group;
        /// </param>
        /// <remarks>
        /// This is a parent-child relationship, wherere 
        /// parent group of rooms have more generic function room level attribute configuration 
        /// and child group has more concrete function room level attribute configuration
        /// ChildGroupOfRooms.ParentLevelUnit == ParentGroupOfRooms
        /// </remarks>
        public GroupOfRoomsByLevel(string levelNumber, string levelName, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentLevelUnit = null)
        {
            // A List passed in is kept as is, not copied, so clearing it elsewhere also empties
            // this group.
            this.importedRooms = importedRooms as List<IImportedItem> ?? importedRooms.ToList();

            // A parent group keeps no rooms once a child group is made from it; its rooms move to
            // the more specific child.
            if (parentLevelUnit != null)
            {
                // Remove the previous reference to importedRooms
                parentLevelUnit.importedRooms.Clear();
            }

            this.ParentLevelUnit = parentLevelUnit;
            this.Number = levelNumber;
            this.Name = levelName;
        }

        /// <summary>
        /// Gets the parent group of rooms. The parent is the group of rooms with a function room level list that is not full.
        /// </summary>
        public IImportedLevelUnit ParentLevelUnit { get; private set; }

        public IEnumerable<IImportedItem> ImportedRooms
        {
            get
            {
                return this.importedRooms;
            }
        }

        public string Name { get; private set; }

        public string Number { get; private set; }

        /// <summary>
        /// Parents are printed first, e.g. "parent -&gt; child"; the room list is shown only when
        /// the group still has rooms.
        /// </summary>
        public override string ToString()
        {
            return
                (this.ParentLevelUnit != null ? this.ParentLevelUnit + " -> " : string.Empty)
                + string.Format(Language.GetLang("LANG_NUMBER_NAME"), this.Number, this.Name)
                + (this.ImportedRooms.Any() ? " " + string.Format(Language.GetLang("LANG_ROOMS_VARIABLE"), this.ImportedRooms) : string.Empty);
        }
    }
}
