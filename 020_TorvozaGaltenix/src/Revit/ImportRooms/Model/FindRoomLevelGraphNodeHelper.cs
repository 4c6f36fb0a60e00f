/*
 * Finds or creates the graph node that matches an imported level unit in a tree of room levels.
 * GetRoomLevelGraphNode resolves the unit's parent chain first. CheckLevelExists then searches
 * that parent's nested levels, or the root list when there is no parent, matching by number before
 * name. When nothing matches, it builds a node through the injected creator from a generated
 * number and name. It adds that node to the searched list, so later lookups for the same level
 * reuse it. Generated names take the function level name that matches the node's nesting depth.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class FindRoomLevelGraphNodeHelper<TRoomLevelNode>
        where TRoomLevelNode : class ,IRoomLevelGraphNode<TRoomLevelNode>
    {
        private readonly IList<RoomFunctionStructureName> dbFunctionLevels;
        private readonly IList<TRoomLevelNode> rootLevelNodes;
        private readonly IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator;

        public FindRoomLevelGraphNodeHelper(IList<RoomFunctionStructureName> functionLevels, IEnumerable<TRoomLevelNode> rootLevelNodes, IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator)
        {
            dbFunctionLevels = functionLevels;
            // The roots are copied, so root-level nodes added by CheckLevelExists go into this
            // helper's own list and not into the caller's collection.
            this.rootLevelNodes = new List<TRoomLevelNode>(rootLevelNodes);
            this.virtualNodeCreator = virtualNodeCreator;
        }

        /// <summary>
        /// Searches the node of type RoomLevel that corresponds to the IImportedRoomsContainer's level number
        /// and Level name.
        /// </summary>
        public TRoomLevelNode GetRoomLevelGraphNode(IImportedLevelUnit groupOfRoomsToBeImported, TRoomLevelNode existingParentNode = null)
        {
            string levelNodeNumber = groupOfRoomsToBeImported.Number;
            string levelNodeName = groupOfRoomsToBeImported.Name;
            // A supplied parent wins. Otherwise the parent unit is resolved recursively first,
            // which may create virtual ancestors, so the whole chain exists before this level is
            // matched.
            TRoomLevelNode validParentNode = existingParentNode ?? (groupOfRoomsToBeImported.ParentLevelUnit != null
                    ? GetRoomLevelGraphNode(groupOfRoomsToBeImported.ParentLevelUnit)
                    : default(TRoomLevelNode));
            return CheckLevelExists(levelNodeNumber, levelNodeName, validParentNode);
        }

        private TRoomLevelNode CheckLevelExists(string levelNodeNumber, string levelNodeName, TRoomLevelNode parentNode = null)
        {
            IList<TRoomLevelNode> availableLevelUnits = parentNode != null ? parentNode.NestedLevels : rootLevelNodes;

            //try to match the number first, then the name
            TRoomLevelNode level = (string.IsNullOrEmpty(levelNodeNumber) ? null : availableLevelUnits.FirstOrDefault(n => string.Equals(n.No, levelNodeNumber))) ??
                                   (string.IsNullOrEmpty(levelNodeName) ? null : availableLevelUnits.FirstOrDefault(n => string.Equals(n.Name, levelNodeName)));

            if (level == null)
            {
                // Only a missing number is generated. For example, siblings numbered "01", "03"
                // and "X" give "04".
                var nextLevelNumber = string.IsNullOrEmpty(levelNodeNumber)
                    ? GetNextLevelNumber(availableLevelUnits.Select(n => n.No))
                    : levelNodeNumber; //keep the provided level number

                var nextLevelName = string.IsNullOrEmpty(levelNodeName)
                    ? GetNextLevelName(parentNode != null ? parentNode.LevelOfNesting + 1 : 0, nextLevelNumber)
                    : levelNodeName; //keep the provided level name
                level = virtualNodeCreator.Create(nextLevelNumber, nextLevelName, parentNode);
                availableLevelUnits.Add(level);
            }
            return level;
        }

        /// <summary>
        /// Non-numeric numbers are skipped. The width starts at 2 and grows only with a longer
        /// number that is also a new maximum, so siblings "001" then "2" give "003", and no
        /// siblings give "01".
        /// </summary>
        private static string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
        {
            var biggestNumberSoFar = 0;
            var maxLengthOfAlreadyUsedNumbers = 2; //starting from 2 since the most common pattern is "01"
            foreach (var levelNumber in siblingNodeNumbers)
            {
                int parsedNumber;
                if (!int.TryParse(levelNumber, out parsedNumber)) continue;
                if (parsedNumber > biggestNumberSoFar)
                {
                    biggestNumberSoFar = parsedNumber;
                    if (levelNumber.Length > maxLengthOfAlreadyUsedNumbers)
                    {
                        maxLengthOfAlreadyUsedNumbers = levelNumber.Length;
                    }
                }
            }
            biggestNumberSoFar += 1;
            return biggestNumberSoFar.ToString($"D{maxLengthOfAlreadyUsedNumbers}");
        }

        private string GetNextLevelName(int levelOfNesting, string nextLevelNumberStr)
        {
            int nextLevelNumberInt;
            // dbFunctionLevels must hold an entry for each nesting depth reached. A numeric number
            // loses its leading zeros, so "04" becomes "<name> 4", while a non-numeric number is
            // kept as it is.
            return $"{dbFunctionLevels[levelOfNesting].Name} {(int.TryParse(nextLevelNumberStr, out nextLevelNumberInt) ? nextLevelNumberInt.ToString(System.Globalization.CultureInfo.InvariantCulture) : nextLevelNumberStr)}";
        }
    }
}
