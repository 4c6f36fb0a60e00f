namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    /// <summary>
    /// Represents a definition of a level in a room function node tree. A level is a parent node that contains other room function nodes.
    /// </summary>
    public class RoomFunctionLevelDefinition
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="no">
        /// A level number, always the same for all child branches.
        /// </param>
        /// <param name="name">
        /// A level name, always the same for all child branches.
        /// </param>
        public RoomFunctionLevelDefinition(int no, string name)
        {
            this.Number = no;
            this.Name = name;
        }

        /// <summary>
        /// A level number, always the same for all child branches.
        /// </summary>
        public int Number { get; private set; }
        
        /// <summary>
        /// A level name, always the same for all child branches.
        /// </summary>
        public string Name { get; private set; }
    }
}
