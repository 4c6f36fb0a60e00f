using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	/// <summary>
	/// Declares the behavior and state of a node that is placed in a structure of nested levels
	/// </summary>
	/// <typeparam name="TParentNode">Type of a node used as a parent instance. May be different from implementing type</typeparam>
	public interface IRoomLevelGraphNode<TParentNode> : IVirtualRoomLevel
		where TParentNode : IRoomLevelGraphNode<TParentNode>
	{
		/// <summary>
		/// Gets a value that determines how much nested nodes are above this one
		/// </summary>
		int LevelOfNesting { get; }

		/// <summary>
		/// Gets the node defining its parent 
		/// </summary>
		TParentNode ParentLevelUnit { get; }

		/// <summary>
		/// Gets the collection containing all levels built on this one
		/// </summary>
		IList<TParentNode> NestedLevels { get; }
	}
}
