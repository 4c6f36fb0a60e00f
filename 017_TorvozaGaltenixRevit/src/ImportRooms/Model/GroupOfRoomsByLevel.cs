/*
 * One level group in the import hierarchy, holding its number, name, parent and rooms. Building a
 * child clears the parent's room list, so rooms move down to the newest groups.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class GroupOfRoomsByLevel : IImportedRoomsContainer, IImportedLevelUnit
	{
		private readonly IList<IImportedItem> importedRooms;

		public GroupOfRoomsByLevel(string levelNumber, string levelName, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentLevelUnit = null)
		{
		    // A passed List is kept as is rather than copied, so later changes to it show here;
		    // other sequences, such as GroupBy groups, are copied.
		    this.importedRooms = (importedRooms as List<IImportedItem>) ?? importedRooms.ToList();
            if (parentLevelUnit != null)
            {
                // Callers that group the parent's rooms into children must copy that list first,
                // or the source being grouped is emptied.
                parentLevelUnit.importedRooms.Clear();
            }
			ParentLevelUnit = parentLevelUnit;
			Number = levelNumber;
			Name = levelName;
		}

		public IImportedLevelUnit ParentLevelUnit { get; private set; }
		public IEnumerable<IImportedItem> ImportedRooms
		{
			get { return importedRooms; }
		}
		public string Name { get; private set; }
		public string Number { get; private set; }

		public override string ToString()
		{
			var parentPart = ParentLevelUnit != null ? ParentLevelUnit + " -> " : string.Empty;
			var levelPart = string.Format(@"(Number=""{0}"", Name=""{1}"")", Number, Name);
			var roomsPart = importedRooms.Any() ? string.Format(" Rooms:\n{0}", importedRooms) : string.Empty;
			return parentPart + levelPart + roomsPart;
		}
	}
}
