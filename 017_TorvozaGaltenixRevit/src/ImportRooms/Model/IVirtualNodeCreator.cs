namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Declares the possibility to create a level node when define if it already exists
	/// </summary>
	/// <typeparam name="TRoomLevelNode">TYpe of a level used for created node</typeparam>
	public interface IVirtualNodeCreator<TRoomLevelNode> where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
	{
		/// <summary>
		/// Instantiates a node of specified type
		/// </summary>
		/// <param name="levelNumber">Number of this node, may be a concatenated string</param>
		/// <param name="levelName">Name of this node if necessary</param>
		/// <param name="parentLevel">Instance of a node which is to be used as a parent</param>
		/// <returns>An instance of a node with provided values</returns>
		TRoomLevelNode Create(string levelNumber, string levelName, TRoomLevelNode parentLevel);
	}
}
