/*
 * Builds nested groups of imported rooms, one nesting level per configured function level mode.
 * The constructor maps each mode to a grouping strategy. GroupRoomsByLevels then groups all rooms
 * at depth 0 and recurses into each group's rooms, passing that group as the parent. Only the
 * deepest groups are kept, and each one reaches its ancestors through the parent chain. The
 * strategy at depth n reads LevelReferences[n], so every room needs at least as many level
 * references as there are modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.ImportRooms.Model;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
	public class GroupedRoomsContainer
	{
		private readonly List<GroupOfRoomsByLevel> importedRoomLevels;
		private readonly IGroupRoomsStrategy[] definedGroupings;

		public GroupedRoomsContainer(IEnumerable<RoomLevelAttributeImportOptions> functionLevelModes, IEnumerable<IImportedItem> importedRooms)
		{
			Dictionary<RoomLevelAttributeImportOptions, IGroupRoomsStrategy> groupMethods = new Dictionary<RoomLevelAttributeImportOptions, IGroupRoomsStrategy>
			{
				// grouping by N[ame]O[nly] is quite straight
				{RoomLevelAttributeImportOptions.NameOnly, new GroupByNameOnly()},

				// grouping by N[umber]O[nly] is quite straight
				{RoomLevelAttributeImportOptions.NumberOnly, new GroupByNumberOnly()},

				// grouping by N[umber]A[nd]N[ame] is quite straight
				{RoomLevelAttributeImportOptions.NumberAndName, new GroupByNumberAndName()}
			};

			// The order of the modes sets the nesting order. At least one mode is needed, because
			// definedGroupings[0] is read unconditionally.
			this.definedGroupings = functionLevelModes.Select(splitAttributeMethod => groupMethods[splitAttributeMethod]).ToArray();
			this.importedRoomLevels = GroupRoomsByLevels(importedRooms).ToList();
		}

		private IEnumerable<GroupOfRoomsByLevel> GroupRoomsByLevels(IEnumerable<IImportedItem> importedRooms, int levelOfNesting = 0, GroupOfRoomsByLevel parentLevel = null)
		{
			var importRoomsAsList = new List<IImportedItem>(importedRooms);
			// ToList runs the lazy grouping once, so each group object is built a single time and
			// the child groups reference that same parent instance.
			var currentRoomLevels = definedGroupings[levelOfNesting].GetRoomLevels(levelOfNesting, importRoomsAsList, parentLevel).ToList();

			// With two modes, depth 0 groups rooms by the first level. Because 1 is less than 2,
			// each of those groups is regrouped at depth 1, and the depth-1 groups are returned as
			// one flat list.
			var nextLevelOfNesting = ++levelOfNesting;
			if (nextLevelOfNesting >= this.definedGroupings.Length)
			{
				return currentRoomLevels;
			}

			// Intermediate groups are not returned; they survive only as the parentLevel of their
			// children.
			return currentRoomLevels.SelectMany(currentGroup => GroupRoomsByLevels(currentGroup.ImportedRooms, nextLevelOfNesting, currentGroup)).ToList();
		}

		public IEnumerable<GroupOfRoomsByLevel> GroupedRooms
		{
			get { return this.importedRoomLevels; }
		}

		private interface IGroupRoomsStrategy
		{
			IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode);
		}

		private class GroupByNameOnly : IGroupRoomsStrategy
		{
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
				// The name is the key, and the number is left empty.
				var groupedRoomsByRoomLevel = from room in importedRooms
											  group room
												  by room.LevelReferences[levelOfNesting].Name
												  into groupOfRooms
												  select new GroupOfRoomsByLevel(string.Empty, groupOfRooms.Key, groupOfRooms, parentNode);

				return groupedRoomsByRoomLevel;
			}
		}

		private class GroupByNumberOnly : IGroupRoomsStrategy
		{
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
				// The number is the key, and the name is left empty.
				var groupedRoomsByRoomLevel = from room in importedRooms
											  group room
												  by room.LevelReferences[levelOfNesting].Number
												  into groupOfRooms
												  select new GroupOfRoomsByLevel(groupOfRooms.Key, string.Empty, groupOfRooms, parentNode);

				return groupedRoomsByRoomLevel;
			}
		}

		private class GroupByNumberAndName : IGroupRoomsStrategy
		{
			public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
			{
                // Rooms are grouped by number alone. The name comes from the first room in the
                // group whose name is not blank, so "01/Ground" and "01/" merge into one group
                // named "Ground". When names differ under the same number, only the first
                // non-blank one is kept.
                var groupedRoomsByRoomLevel = from room in importedRooms
											  group room
												  by room.LevelReferences[levelOfNesting].Number
												  into groupOfRooms
												  select new GroupOfRoomsByLevel(groupOfRooms.Key, groupOfRooms.Select(r => r.LevelReferences[levelOfNesting].Name).FirstOrDefault(name => !String.IsNullOrWhiteSpace(name)) ?? string.Empty, groupOfRooms, parentNode);

				return groupedRoomsByRoomLevel;
			}
		}
	}
}
