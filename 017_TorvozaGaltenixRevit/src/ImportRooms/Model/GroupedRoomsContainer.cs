/*
 * Builds a hierarchy of room groups with one grouping strategy for each configured function level,
 * chosen by that level's mode. Grouping runs recursively: depth 0 groups all rooms, each group is
 * regrouped at the next depth, and only groups at the deepest depth are kept, each linked to its
 * ancestors through ParentLevelUnit. Every room's LevelReferences needs an entry for each
 * configured level, because the strategies index it by depth.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class GroupedRoomsContainer
	{
		private interface IGroupRoomsStrategy
		{
			IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode);
		}

		private class GroupByNameOnly : IGroupRoomsStrategy
		{
			/// <summary>
			/// Rooms with the same name fall into one group; rooms whose name is empty share the
			/// group keyed "". Groups keep the order in which keys first appear.
			/// </summary>
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
				// Levels with the same name and parent level should be grouped together (distinct)
				return importedRooms.GroupBy(r => r.LevelReferences[levelOfNesting].Name)
					.Select(groupOfRooms => new GroupOfRoomsByLevel(string.Empty, groupOfRooms.Key, groupOfRooms, parentNode));
			}
		}

		private class GroupByNumberOnly : IGroupRoomsStrategy
		{
			/// <summary>
			/// Groups by the parsed number only, so each group gets an empty name.
			/// </summary>
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
				// Levels with the same number and parent level should be grouped together (distinct)
				return importedRooms.GroupBy(r => r.LevelReferences[levelOfNesting].Number)
					.Select(groupOfRooms => new GroupOfRoomsByLevel(groupOfRooms.Key, string.Empty, groupOfRooms, parentNode));
			}
		}

		private class GroupByNumberAndName : IGroupRoomsStrategy
		{
			/// <summary>
			/// Rooms parsed from "02-Office" and "02" share the group "02", which takes the first
			/// non-blank name, "Office". If no name is found, the name is empty.
			/// </summary>
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
				// Levels with the same number and parent level should be grouped together (distinct)
				// The distinct name property should be used as group level name.
				return importedRooms.GroupBy(r => r.LevelReferences[levelOfNesting].Number)
					.Select(groupOfRooms => new GroupOfRoomsByLevel(
						groupOfRooms.Key,
						groupOfRooms.Select(r => r.LevelReferences[levelOfNesting].Name).FirstOrDefault(name => !string.IsNullOrWhiteSpace(name)) ?? string.Empty,
						groupOfRooms,
						parentNode));
			}
		}

		private readonly List<GroupOfRoomsByLevel> importedRoomLevels;
		private readonly IGroupRoomsStrategy[] definedGroupings;

		public GroupedRoomsContainer(IEnumerable<RoomLevelAttributeImportOptions> functionLevelModes, IEnumerable<IImportedItem> importedRooms)
		{
			{
				// A mode missing from this map throws KeyNotFoundException in the lookup below.
				var groupMethods = new Dictionary<RoomLevelAttributeImportOptions, IGroupRoomsStrategy>
			    {
			        {RoomLevelAttributeImportOptions.NameOnly, new GroupByNameOnly()},
			        {RoomLevelAttributeImportOptions.NumberOnly, new GroupByNumberOnly()},
			        {RoomLevelAttributeImportOptions.NumberAndName, new GroupByNumberAndName()}
			    };

                // The order of the modes sets the nesting order. At least one mode is required,
                // because grouping starts by reading definedGroupings[0].
                definedGroupings = functionLevelModes.Select(splitAttributeMethod => groupMethods[splitAttributeMethod]).ToArray();
			}

			// Setup hierarchical structure of imported rooms
			importedRoomLevels = GroupRoomsByLevels(importedRooms).ToList();
		}

		private IEnumerable<GroupOfRoomsByLevel> GroupRoomsByLevels(IEnumerable<IImportedItem> importedRooms, int levelOfNesting = 0, GroupOfRoomsByLevel parentLevel = null)
		{
			// This copy is needed because creating the child groups clears the parent's room list,
			// which is the sequence passed in here.
			var importedRoomsList = new List<IImportedItem>(importedRooms);
			var mainLevels = definedGroupings[levelOfNesting].GetRoomLevels(levelOfNesting, importedRoomsList, parentLevel).ToList();
			var nextLevelOfNesting = levelOfNesting + 1;
			// With two modes and rooms on floors 1 and 2 in departments A and B, the result is the
			// leaf groups (1,A), (1,B), (2,A), (2,B), each with its floor group as parent.
			return nextLevelOfNesting < definedGroupings.Length
			       ? mainLevels.SelectMany(currentGroup => GroupRoomsByLevels(currentGroup.ImportedRooms, nextLevelOfNesting, currentGroup)).ToList()
			       : mainLevels;
		}

		public IEnumerable<GroupOfRoomsByLevel> GroupedRooms
		{
			get { return importedRoomLevels; }
		}
	}
}
