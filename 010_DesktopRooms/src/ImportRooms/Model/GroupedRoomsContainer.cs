/*
 * Builds a tree of level groups from imported rooms, applying one grouping strategy per nesting
 * level in the order the import options are given. Each strategy groups rooms by the number, the
 * name, or both of the room's level reference at that same index. The recursion feeds each group's
 * rooms into the next strategy. Only the deepest groups are returned, each linked to its ancestors
 * through ParentLevelUnit.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    using System.Collections.Generic;
    using System.Linq;

    public class GroupedRoomsContainer
    {
        private readonly List<GroupOfRoomsByLevel> importedRoomLevels;
        private readonly IGroupRoomsStrategy[] definedGroupings;

        public GroupedRoomsContainer(IEnumerable<RoomLevelAttributeImportOptions> functionLevelModes, IEnumerable<IImportedItem> importedRooms)
        {
            // Maps each import option to its strategy; an option outside these three makes the
            // lookup below throw KeyNotFoundException.
            var groupMethods = new Dictionary<RoomLevelAttributeImportOptions, IGroupRoomsStrategy>
                {
                    { RoomLevelAttributeImportOptions.NameOnly, new GroupByNameOnly() },
                    { RoomLevelAttributeImportOptions.NumberOnly, new GroupByNumberOnly() },
                    { RoomLevelAttributeImportOptions.NumberAndName, new GroupByNumberAndName() },
                };

            this.definedGroupings = functionLevelModes.Select(splitAttributeMethod => groupMethods[splitAttributeMethod]).ToArray();
            this.importedRoomLevels = this.GroupRoomsByLevels(importedRooms).ToList();
        }

        public IEnumerable<GroupOfRoomsByLevel> GroupedRooms
        {
            get { return this.importedRoomLevels; }
        }

        private IEnumerable<GroupOfRoomsByLevel> GroupRoomsByLevels(IEnumerable<IImportedItem> importedRooms, int levelOfNesting = 0, GroupOfRoomsByLevel parentLevel = null)
        {
            // Rooms are copied first because constructing each child group clears the parent's
            // room list, and on deeper calls that list is the one passed in.
            var rooms = new List<IImportedItem>(importedRooms);
            var level = this.definedGroupings[levelOfNesting].GetRoomLevels(levelOfNesting, rooms, parentLevel).ToList();

            int nextLevelOfNesting = levelOfNesting + 1;
            // With two options, nesting 0 groups by the first option and nesting 1 by the second;
            // after that the groups are final and are returned as leaves.
            if (nextLevelOfNesting >= this.definedGroupings.Length)
            {
                return level;
            }

            // For example, rooms on level numbers 1 and 2, then split by name, become the name
            // groups under 1 followed by those under 2, all flattened into one list.
            return level.SelectMany(currentGroup => GroupRoomsByLevels(currentGroup.ImportedRooms, nextLevelOfNesting, currentGroup)).ToList();
        }

        private interface IGroupRoomsStrategy
        {
            IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode);
        }

        private sealed class GroupByNameOnly : IGroupRoomsStrategy
        {
            public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
            {
                return importedRooms.GroupBy(r => r.LevelReferences[levelOfNesting].Name)
                                    .Select(groupOfRooms => new GroupOfRoomsByLevel(string.Empty, groupOfRooms.Key, groupOfRooms, parentNode));
            }
        }

        private sealed class GroupByNumberOnly : IGroupRoomsStrategy
        {
            public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
            {
                return importedRooms.GroupBy(r => r.LevelReferences[levelOfNesting].Number)
                                    .Select(groupOfRooms => new GroupOfRoomsByLevel(groupOfRooms.Key, string.Empty, groupOfRooms, parentNode));
            }
        }

        private sealed class GroupByNumberAndName : IGroupRoomsStrategy
        {
            public IEnumerable<GroupOfRoomsByLevel> GetRoomLevels(int levelOfNesting, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentNode)
            {
                // Groups on number and name together. Every room in a group shares the name, so
                // the name passed on is that name, or an empty string when it is null or
                // whitespace.
                return importedRooms.GroupBy(r => new { Number = r.LevelReferences[levelOfNesting].Number, Name = r.LevelReferences[levelOfNesting].Name })
                                                  .Select(groupOfRooms => new GroupOfRoomsByLevel(
                                                      groupOfRooms.Key.Number,
                                                      groupOfRooms.Select(r => r.LevelReferences[levelOfNesting].Name).FirstOrDefault(name => !string.IsNullOrWhiteSpace(name)) ?? string.Empty,
                                                      groupOfRooms, parentNode));
            }
        }
    }
}
