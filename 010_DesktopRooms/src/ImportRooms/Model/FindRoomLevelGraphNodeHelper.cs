using Domain;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Desktop.Rooms.ImportRooms.Model
{
    /// <summary>
    /// Finds the node for an imported level unit under its parent, or creates a new virtual node
    /// there.
    /// </summary>
    public class FindRoomLevelGraphNodeHelper<TRoomLevelNode> where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
    {
        private readonly IList<RoomFunctionStructureName> dbFunctionLevels;
        private readonly IList<TRoomLevelNode> rootLevelNodes;
        private readonly IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator;

        public FindRoomLevelGraphNodeHelper(IList<RoomFunctionStructureName> functionLevels,
                                            IEnumerable<TRoomLevelNode> rootLevelNodes,
                                            IVirtualNodeCreator<TRoomLevelNode> virtualNodeCreator)
        {
            this.dbFunctionLevels = functionLevels;
            this.rootLevelNodes = new List<TRoomLevelNode>(rootLevelNodes);
            this.virtualNodeCreator = virtualNodeCreator;
        }

        public TRoomLevelNode GetRoomLevelGraphNode(IImportedLevelUnit groupOfRoomsToBeImported, TRoomLevelNode existingParentNode = null)
        {
            string levelNodeNumber = groupOfRoomsToBeImported.Number;
            string levelNodeName = groupOfRoomsToBeImported.Name;

            TRoomLevelNode parentLevelGroupOfRoom = existingParentNode;
            if (existingParentNode == null && groupOfRoomsToBeImported.ParentLevelUnit != null)
            {
                // Parents are resolved first, recursively, so a whole missing chain is created
                // from the root down.
                parentLevelGroupOfRoom = this.GetRoomLevelGraphNode(groupOfRoomsToBeImported.ParentLevelUnit);
            }

            return this.CheckLevelExists(levelNodeNumber, levelNodeName, parentLevelGroupOfRoom);
        }

        /// <summary>
        /// Provides next logical level number
        /// </summary>
        /// <param name="siblingNodeNumbers">Numbers of the sibling levels; parseable Integer strings (may contain leading zeros) are taken into account</param>
        /// <returns>a parseable Integer string, padded with leading zeros to at least two digits</returns>
        private static string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
        {
            int lastLevelNumber = 0;
            int minLevelNumberStringLength = 2;

            // Non-numeric numbers are ignored. The padding width follows the widest number that
            // raised the maximum, with a minimum of two. Example: siblings "007" and "3" give
            // "008"; no siblings give "01".
            foreach (string number in siblingNodeNumbers)
            {
                int currLevelNumber;
                if (int.TryParse(number, out currLevelNumber) && currLevelNumber > lastLevelNumber)
                {
                    lastLevelNumber = currLevelNumber;

                    if (number.Length > minLevelNumberStringLength)
                    {
                        minLevelNumberStringLength = number.Length;
                    }
                }
            }

            lastLevelNumber++; //get the next number in the row
            return lastLevelNumber.ToString(string.Format("D{0}", minLevelNumberStringLength));
        }

        //helps to create a virtual level
        private TRoomLevelNode CheckLevelExists(string levelNodeNumber, string levelNodeName, TRoomLevelNode parentNode = null)
        {            
            IList<TRoomLevelNode> levelNodesToCheck = parentNode == null ? this.rootLevelNodes : parentNode.NestedLevels;

            //Level number has a higher priority than level name. 
            // 1) Check if a level number was provided - if so, search the hierarchy for the number
            //     and if not found, finally search by the provided number
            TRoomLevelNode existingLevelGroup = string.IsNullOrEmpty(levelNodeNumber) ? default(TRoomLevelNode) //default null
                : levelNodesToCheck.FirstOrDefault(n => string.Equals(n.No, levelNodeNumber, System.StringComparison.OrdinalIgnoreCase));

            // 2) Neither was found: check for the name on the same level (if a name was provided)
            if (existingLevelGroup == null)
            {
                existingLevelGroup = string.IsNullOrEmpty(levelNodeName) ? default(TRoomLevelNode) //default null
                    : string.IsNullOrEmpty(levelNodeNumber)
                        ? levelNodesToCheck.FirstOrDefault(n => string.Equals(n.Name, levelNodeName, System.StringComparison.OrdinalIgnoreCase))
                        : levelNodesToCheck.FirstOrDefault(n => string.Equals(n.Name, levelNodeName, System.StringComparison.OrdinalIgnoreCase)
                                                             && string.Equals(n.No, levelNodeNumber, System.StringComparison.OrdinalIgnoreCase));
            }

            if (existingLevelGroup == null)
            {
                //the level is not found -> create a new virtual level and insert it in the level hierarchy.

                //do not import level numbers or level names automatically (numbers should not be changed arbitrarily)
                string newLevelNumber = !string.IsNullOrEmpty(levelNodeNumber) ? levelNodeNumber
                                       : GetNextLevelNumber(levelNodesToCheck.Select(n => n.No));
                string newLevelName = !string.IsNullOrEmpty(levelNodeName) ? levelNodeName
                                       : this.GetNextLevelName(parentNode==null ? 0 : parentNode.LevelOfNesting+1, newLevelNumber);

                existingLevelGroup = virtualNodeCreator.Create(newLevelNumber, newLevelName, parentNode);                

                // The new node is added to its siblings, so later lookups in the same import find
                // it instead of creating a duplicate.
                levelNodesToCheck.Add(existingLevelGroup);
            }
            return existingLevelGroup;
        }

        private string GetNextLevelName(int levelOfNesting, string nextLevelNumberStr)
        {
            //create a name based on what level we are to be
            return this.dbFunctionLevels[levelOfNesting].Name + " " +
                (int.TryParse(nextLevelNumberStr, out var intValue) ? intValue.ToString(CultureInfo.InvariantCulture) : nextLevelNumberStr);
        }
    }    
}
