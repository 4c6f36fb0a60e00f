/*
 * Runs the import. For each level it creates the level record if the level is virtual, then
 * creates every room under that record, writes sync key data linking the room to its Revit element
 * and syncs its data. Before each level and each room it calls Continue to check for cancellation,
 * and after each it reports progress through OnNextStep, so both delegates must be set before the
 * call. The first failure stops the run and returns its message. The counters are not reset
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class RoomImporter
    {
        private readonly CreateRoomInDbHelper dbRoomBuilder;
        private readonly CreateRoomLevelInDbHelper dbRoomLevelBuilder;
        private readonly SyncManagerBase<RevitSpatialElement, Room> syncManager;

        public RoomImporter(CreateRoomInDbHelper dbRoomBuilder, CreateRoomLevelInDbHelper dbRoomLevelBuilder,
            SyncManagerBase<RevitSpatialElement, Room> syncManager)
        {
            this.dbRoomBuilder = dbRoomBuilder;
            this.dbRoomLevelBuilder = dbRoomLevelBuilder;
            this.syncManager = syncManager;
        }

        public Action<int, int> OnNextStep { private get; set; }
        public Func<bool> Continue { private get; set; }

        public int ImportedLevelsCount { get; private set; }
        public int ImportedRoomsCount { get; private set; }

        public bool ImportRooms(IEnumerable<ILevelToBeImported> levelsToBeImported, out string errMsg)
        {
            int processedSteps = 0;

            var levelsToBeImportedList = levelsToBeImported.ToList();
            // One step per level plus one per room: two levels with 3 and 4 rooms give 9 steps.
            // RoomsToBeImported is enumerated here and again in the loop.
            var totalSteps = levelsToBeImportedList.Sum(lvl => lvl.RoomsToBeImported.Count()) + levelsToBeImportedList.Count;
            foreach (var currentLevel in levelsToBeImportedList)
            {
                if (!Continue())
                {
                    errMsg = "The operation was cancelled by user";
                    return false;
                }

                if (currentLevel.LevelDefinition.IsVirtualNode)
				{
					if (!dbRoomLevelBuilder.CreateRoomLevelInDatabase(currentLevel.LevelDefinition, out errMsg))
						return false;
                    ImportedLevelsCount++;
				}
                // The level's step is counted whether or not a record was created.
                OnNextStep(++processedSteps, totalSteps);

                foreach (var importRoom in currentLevel.RoomsToBeImported)
                {
                    if (!Continue())
                    {
                        errMsg = "The operation was cancelled by user";
                        return false;
                    }

                    Room room;
                    // RoomLevelInDb is set here: either the level already existed or it was just
                    // created above.
                    if (!dbRoomBuilder.CreateRoomInDatabase(currentLevel.LevelDefinition.RoomLevelInDb, out room, out errMsg))
                        return false;
                    // If the key data can't be written, the run stops without syncing, and the
                    // message uses the new room's number.
                    if (syncManager.WriteKeyData(room, importRoom.FromRoom, null))
                    {
                        syncManager.SyncItemData(room, importRoom.FromRoom, true, true, false);
                    }
                    else
                    {
                        errMsg = string.Format(@"Not able to write a key data for a room ""{0}""", room.Number);
                        return false;
                    }

                    ImportedRoomsCount++;
                    OnNextStep(++processedSteps, totalSteps);
                }
            }

            errMsg = string.Empty;
            return true;
        }
    }
}
