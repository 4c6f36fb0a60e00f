/*
 * Represents one level group of imported rooms, optionally nested under a parent group, and
 * renders itself as a readable path for display.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using Languages;

    public class GroupOfRoomsByLevel : IImportedRoomsContainer, IImportedLevelUnit
    {
        private readonly IList<IImportedItem> importedRooms;

        public GroupOfRoomsByLevel(string levelNumber, string levelName, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentLevelUnit = null)
        {
            // A List argument is kept as the same instance rather than copied; any other sequence
            // is materialized once.
            this.importedRooms = importedRooms as List<IImportedItem> ?? importedRooms.ToList();

            if (parentLevelUnit != null)
            {
                // Once a group is split into child groups, its rooms belong to the children, so
                // the parent's own list is emptied and only leaf groups keep rooms.
                parentLevelUnit.importedRooms.Clear();
            }

            this.ParentLevelUnit = parentLevelUnit;
            this.Number = levelNumber;
            this.Name = levelName;
        }

        public IImportedLevelUnit ParentLevelUnit { get; private set; }

        public IEnumerable<IImportedItem> ImportedRooms
        {
            get { return this.importedRooms; }
        }

        public string Name { get; private set; }

        public string Number { get; private set; }

        public override string ToString()
        {
            return (this.ParentLevelUnit != null ? this.ParentLevelUnit?.ToString() + " -> " : string.Empty) + string.Format(Language.GetLang("LANG_NUMBER_NAME"), this.Number, this.Name) + (this.ImportedRooms.Any() ? " " + string.Format(Language.GetLang("LANG_ROOMS_VARIABLE"), this.ImportedRooms) : string.Empty);
        }
    }
}
