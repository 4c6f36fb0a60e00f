namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Torvoza.Galtenix.Language;

    /// <summary>
    /// Helps to find a room level in the room function structure, or creates a virtual room level node to be placed into room function structure 
    /// </summary>
    /// <typeparam name="TRoomLevelNode">
    /// A graph node type that inherits from IRoomLevelGraphNode;
    /// This parameter is used just to make sure that this class works with only one predefined implementation of the IRoomLevelGraphNode
    /// </typeparam>
    public class FindRoomLevelGraphNodeHelper<TRoomLevelNode>
        where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
    {
        private readonly RoomFunctionLevelDefinition[] dbFunctionLevels;

        private readonly IList<TRoomLevelNode> rootLevelNodes;

        private readonly IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator;

        public FindRoomLevelGraphNodeHelper(RoomFunctionLevelDefinition[] functionLevels, IEnumerable<TRoomLevelNode> rootLevelNodes, IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator)
        {
            this.dbFunctionLevels = functionLevels;
            this.rootLevelNodes = new List<TRoomLevelNode>(rootLevelNodes);
            this.virtualNodeCreator = virtualNodeCreator;
        }

        /// <summary>
        /// Gets a graph node that contains information about a level node that should exist in the room function structure in order to import a group of rooms properly.
        /// </summary>
        /// <param name="groupOfRoomsToBeImported">
        /// Defines details about rooms import
        /// </param>
        /// <param name="existingParentNode">
        /// A reference to an existing level in the database; the method will try to find a first level in the hierarchy starting from 
        /// </param>
        /// <returns>
        /// Returns a graph node that contains information about a level node that should exist in the room function structure to import a group of rooms
        /// </returns>
        public TRoomLevelNode GetRoomLevelGraphNode(IImportedLevelUnit groupOfRoomsToBeImported, TRoomLevelNode existingParentNode = null)
        {
            string nextLevelNumber = groupOfRoomsToBeImported.Number;
            string nextLevelName = groupOfRoomsToBeImported.Name;

            // An explicit parent node wins; otherwise the parent units are resolved recursively,
            // top down, before this level is looked up.
            TRoomLevelNode levelParentNode = existingParentNode ?? (groupOfRoomsToBeImported.ParentLevelUnit == null ? default(TRoomLevelNode) : this.GetRoomLevelGraphNode(groupOfRoomsToBeImported.ParentLevelUnit));

            return this.CheckLevelExists(nextLevelNumber, nextLevelName, levelParentNode);
        }

        /// <summary>
        /// Matches on number first and falls back to name among siblings only. When neither
        /// matches, a virtual node is created and added to the siblings, so a later call with the
        /// same values finds it.
        /// </summary>
        private TRoomLevelNode CheckLevelExists(string levelNodeNumber, string levelNodeName, TRoomLevelNode parentNode = null)
        {
            IList<TRoomLevelNode> siblingNodes = parentNode != null ? parentNode.NestedLevels : this.rootLevelNodes;

            // Find a level that has the same number
            var existingNode = string.IsNullOrEmpty(levelNodeNumber) ? default(TRoomLevelNode) : siblingNodes.FirstOrDefault(n => string.Equals(n.No, levelNodeNumber));
            if (existingNode == null)
            {
                // Find a level that has the same name
                existingNode = string.IsNullOrEmpty(levelNodeName) ? default(TRoomLevelNode) : siblingNodes.FirstOrDefault(n => string.Equals(n.Name, levelNodeName));
            }

            if (existingNode == null)
            {
                // A missing number becomes the next free sibling number; a missing name is built
                // from the function level name at this depth.
                string levelNumber = string.IsNullOrEmpty(levelNodeNumber) ? GetNextLevelNumber(siblingNodes.Select(n => n.No)) : levelNodeNumber;
                string levelName = string.IsNullOrEmpty(levelNodeName) ? this.GetNextLevelName(parentNode != null ? parentNode.LevelOfNesting + 1 : 0, levelNumber) : levelNodeName;

                existingNode = this.virtualNodeCreator.Create(levelNumber, levelName, parentNode);
                siblingNodes.Add(existingNode);
            }

            return existingNode;
        }

        /// <summary>
        /// Non-numeric numbers are ignored. Width follows the widest number that was the running
        /// maximum, minimum 2, e.g. siblings "01" and "007" give "008", and no numeric siblings
        /// give "01".
        /// </summary>
        private static string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
        {
            int lastNumber = 0;
            int defaultNumSize = 2;
            foreach (var levelNo in siblingNodeNumbers)
            {
                int levelNoResult;
                if (int.TryParse(levelNo, out levelNoResult) && levelNoResult > lastNumber)
                {
                    lastNumber = levelNoResult;

                    // Make sure that all numbers in a sequence match the same format
                    if (levelNo.Length > defaultNumSize)
                    {
                        defaultNumSize = levelNo.Length;
                    }
                }
            }
            
            lastNumber += 1;

            return lastNumber.ToString(string.Format("D{0}", defaultNumSize));
        }

        /// <summary>
        /// levelOfNesting indexes dbFunctionLevels, so the tree must not be deeper than the defined
        /// function levels. Numeric numbers lose leading zeros in the name, e.g. "03" becomes "3".
        /// </summary>
        private string GetNextLevelName(int levelOfNesting, string nextLevelNumberStr)
        {
            int number;

            return string.Format(
                "{0} {1}",
                this.dbFunctionLevels[levelOfNesting].Name,
                int.TryParse(nextLevelNumberStr, out number) ? number.ToString(CultureInfo.InvariantCulture) : nextLevelNumberStr);
        }
    }
}
