/*
 * Maps an imported level unit onto a node of the level graph. It resolves the unit's parent first
 * by recursing up the unit's parent chain, then looks among that parent's children, or the roots,
 * for a node with the same number and then the same name. When no node matches, it asks the
 * virtual node creator for a new node, filling in a generated number or name where the unit has
 * none. The new node is added to the searched list, so later lookups for the same level find it.
 * The root list is a private copy of the given roots; nested lists belong to the nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class FindRoomLevelGraphNodeHelper<TRoomLevelNode> where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
	{
		private readonly RoomFunctionLevelDefinition[] dbFunctionLevels;
		private readonly IList<TRoomLevelNode> rootLevelNodes;
		private readonly IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator;

		public FindRoomLevelGraphNodeHelper(RoomFunctionLevelDefinition[] functionLevels, IEnumerable<TRoomLevelNode> rootLevelNodes, IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator)
		{
			dbFunctionLevels = functionLevels;
			this.rootLevelNodes = new List<TRoomLevelNode>(rootLevelNodes);
			this.virtualNodeCreator = virtualNodeCreator;
		}

		public TRoomLevelNode GetRoomLevelGraphNode(IImportedLevelUnit groupOfRoomsToBeImported, TRoomLevelNode existingParentNode = null)
		{
			string levelNodeNumber = groupOfRoomsToBeImported.Number;
			string levelNodeName = groupOfRoomsToBeImported.Name;
			// A passed existingParentNode skips the recursion. Without one, a unit with no parent
			// is looked up among the roots.
			var parentNode = existingParentNode ?? (groupOfRoomsToBeImported.ParentLevelUnit != null ? GetRoomLevelGraphNode(groupOfRoomsToBeImported.ParentLevelUnit) : default(TRoomLevelNode));

			return CheckLevelExists(levelNodeNumber, levelNodeName, parentNode);
		}

		/// <summary>
		/// Only numeric strings that raise the maximum can widen the format. For siblings "001" and
		/// "7": "001" sets max 1 and width 3, "7" sets max 7, so the result is "008". With no
		/// numeric siblings it is "01".
		/// </summary>
		private static string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
		{
			int maxNumberIfNoneExists = 0;
			int defaultFormatNumberLength = 2;

			int number;
			foreach (var str in siblingNodeNumbers)
			{
				if (int.TryParse(str, out number) && number > maxNumberIfNoneExists)
				{
					maxNumberIfNoneExists = number;
					if (str.Length > defaultFormatNumberLength)
						defaultFormatNumberLength = str.Length;
				}
			}
			maxNumberIfNoneExists++;
			return maxNumberIfNoneExists.ToString(string.Format("D{0}", defaultFormatNumberLength));
		}

		/// <summary>
		/// levelOfNesting indexes dbFunctionLevels, so it must be below that array's length. A
		/// number "04" is shown without leading zeros, giving "&lt;function level name&gt; 4";
		/// non-numeric text is kept as it is.
		/// </summary>
		private string GetNextLevelName(int levelOfNesting, string nextLevelNumberStr)
		{
			int numberParseTest;
			return string.Format("{0} {1}",
			                     dbFunctionLevels[levelOfNesting].Name,
			                     int.TryParse(nextLevelNumberStr, out numberParseTest)
			                     	? numberParseTest.ToString(CultureInfo.InvariantCulture)
			                     	: nextLevelNumberStr);
		}

		private TRoomLevelNode CheckLevelExists(string levelNodeNumber, string levelNodeName, TRoomLevelNode parentNode = null)
		{
			IList<TRoomLevelNode> siblingNodesOrRootNodes = parentNode != null ? parentNode.NestedLevels : rootLevelNodes;
			// A number match wins; names are compared only when the number is empty or matches
			// nothing. Both comparisons are ordinal and case-sensitive.
			var existingTRoomLevelNode = (!string.IsNullOrEmpty(levelNodeNumber)
				? siblingNodesOrRootNodes.FirstOrDefault(n => string.Equals(n.No, levelNodeNumber))
				: default(TRoomLevelNode)) ?? (!string.IsNullOrEmpty(levelNodeName)
					? siblingNodesOrRootNodes.FirstOrDefault(n => string.Equals(n.Name, levelNodeName))
					: default(TRoomLevelNode));

			if (existingTRoomLevelNode == null)
			{
			    string nextLevelNumberStr = string.IsNullOrEmpty(levelNodeNumber) 
					? GetNextLevelNumber(siblingNodesOrRootNodes.Select(n => n.No)) 
					: levelNodeNumber;
			    string nextLevelName = string.IsNullOrEmpty(levelNodeName)
			        ? GetNextLevelName(parentNode != null ? parentNode.LevelOfNesting + 1 : 0, nextLevelNumberStr)
			        : levelNodeName;

				existingTRoomLevelNode = virtualNodeCreator.Create(nextLevelNumberStr, nextLevelName, parentNode);
				siblingNodesOrRootNodes.Add(existingTRoomLevelNode);
			}

			return existingTRoomLevelNode;
		}
	}
}
