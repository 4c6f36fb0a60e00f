/*
 * Holds a function level's number and name, set once in the constructor.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class RoomFunctionLevelDefinition
	{
		public RoomFunctionLevelDefinition(int no, string name)
		{
			Number = no;
			Name = name;
		}

		public int Number { get; private set; }

		public string Name { get; private set; }
	}
}
