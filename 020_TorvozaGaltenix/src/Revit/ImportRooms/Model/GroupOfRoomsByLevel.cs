using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class GroupOfRoomsByLevel : IImportedRoomsContainer, IImportedLevelUnit
    {
        private readonly IList<IImportedItem> importedRooms;

        /// <summary>
        /// Creates a model for importing rooms on to multilevel structure.
        /// Parent can only contain sub-levels and "itself". Rooms cannot be imported to parent items.
        /// </summary>
        public GroupOfRoomsByLevel(string levelNumber, string levelName, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentLevelUnit = null)
        {
            // A List argument is stored as is, so this group and the caller share one list and
            // later changes show in both.
            this.importedRooms = importedRooms as List<IImportedItem> ?? importedRooms.ToList();
            // Rooms cannot be imported into a parent group, so the parent's rooms are cleared once
            // it gets a sub-level. If the parent was built from a List, that list is emptied for
            // its owner too.
            if (parentLevelUnit != null)
            {
                //clean all levels lying underneath it
                parentLevelUnit.importedRooms.Clear();
            }
            ParentLevelUnit = parentLevelUnit;
            Number = levelNumber;
            Name = levelName;
        }

        public IImportedLevelUnit ParentLevelUnit { get; private set; }

        public IEnumerable<IImportedItem> ImportedRooms { get { return importedRooms; } }

        public string Name { get; private set; }

        public string Number { get; private set; }

        public override string ToString()
        {
            return (ParentLevelUnit != null ? ParentLevelUnit + " -> " : string.Empty)
                    + string.Format(Language.Language.GetLang("LANG_NUMBER_NAME"), Number, Name)
                    + (ImportedRooms.Any() ? " " + string.Format(Language.Language.GetLang("LANG_ROOMS_VARIABLE"), ImportedRooms) : string.Empty);
        }
    }
}
