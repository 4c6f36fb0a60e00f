/*
 * Writes prepared levels and their rooms into the database in order. Virtual levels are created
 * first, then each room is saved under its level, reloaded with its attributes and linked to the
 * external source room. Progress is reported through OnNextStep, and Continue is polled for
 * cancellation before each level and each room. The first failure or cancellation stops the run
 * and returns false with a message; work already saved stays saved, and the counters show how far
 * the run got.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Frontend.Infrastructure;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;
    using Integration.Concepts;
    using Integration.Desktop;
    using Languages;

    public class RoomImporter
    {
        private readonly CreateRoomLevelInDbHelper dbRoomLevelBuilder;
        private readonly SyncDataManagerBase<Room> syncManager;
        private readonly IAttributeConfiguration attributeConfiguration;
        private readonly IDbItemPersister<Room> roomPersister;
        private readonly IDbItemBuilder<Room> roomMapper;
        private readonly bool roomNamesIsLocked;

        public RoomImporter(
            CreateRoomLevelInDbHelper dbRoomLevelBuilder, 
            SyncDataManagerBase<Room> syncManager, 
            IAttributeConfiguration attributeConfiguration, 
            IDbItemPersister<Room> roomPersister, 
            IDbItemBuilder<Room> roomMapper, 
            bool roomNamesIsLocked)
        {
            this.dbRoomLevelBuilder = dbRoomLevelBuilder;
            this.syncManager = syncManager;
            this.attributeConfiguration = attributeConfiguration;
            this.roomPersister = roomPersister;
            this.roomMapper = roomMapper;
            this.roomNamesIsLocked = roomNamesIsLocked;
        }

        /// <summary>
        /// Both callbacks are invoked without a null check, so they must be assigned before
        /// ImportRooms runs.
        /// </summary>
        public Action<int, int> OnNextStep { private get; set; }

        public Func<bool> Continue { private get; set; }

        /// <summary>
        /// The counters are only incremented, never reset, so they accumulate across repeated
        /// ImportRooms calls on the same instance.
        /// </summary>
        public int ImportedLevelsCount { get; private set; }

        public int ImportedRoomsCount { get; private set; }

        public bool ImportRooms(IEnumerable<ILevelToBeImported> levelsToBeImported, out string errMsg)
        {
            int counter = 0;
            var levels = levelsToBeImported.ToList();
            // One step per level plus one per room, so two levels with 3 and 4 rooms give 9 steps.
            var totalSteps = levels.Sum(lvl => lvl.RoomsToBeImported.Count()) + levels.Count;

            foreach (var levelToBeImported in levels)
            {
                if (!this.Continue())
                {
                    errMsg = Language.GetLang("LANG_THE_OPERATION_WAS_CANCELLED_BY_USER");
                    return false;
                }

                // Only virtual levels are created; existing levels already have a database record.
                if (levelToBeImported.LevelDefinition.IsVirtualNode)
                {
                    if (!this.dbRoomLevelBuilder.CreateRoomLevelInDatabase(levelToBeImported.LevelDefinition, out errMsg))
                    {
                        return false;
                    }

                    this.ImportedLevelsCount++;
                }

                counter++;
                this.OnNextStep(counter, totalSteps);
                foreach (var roomToBeImported in levelToBeImported.RoomsToBeImported)
                {
                    if (!this.Continue())
                    {
                        errMsg = Language.GetLang("LANG_THE_OPERATION_WAS_CANCELLED_BY_USER");
                        return false;
                    }

                    // Reads the level's database Id, so the level must have a RoomLevelInDb by
                    // this point.
                    var galtenixRoom = new Room { RoomLevelId = levelToBeImported.LevelDefinition.RoomLevelInDb.Id };

                    if (!this.roomNamesIsLocked)
                    {
                        galtenixRoom.Name = roomToBeImported.Name;
                    }
                    
                    // Save and link failures return an empty message rather than a description.
                    if (!this.roomPersister.Save(galtenixRoom))
                    {
                        errMsg = string.Empty;
                        return false;
                    }

                    // Reloads the saved room with every configured database attribute before it is
                    // linked to the source room.
                    this.roomMapper.Reload(galtenixRoom, this.attributeConfiguration.AllGaltenixDbAttributes.ToList());

                    // Only GaltenixException is turned into a message; other exceptions propagate
                    // to the caller.
                    try
                    {
                        if (!this.syncManager.Link(galtenixRoom, roomToBeImported.FromRoom, true, false, true))
                        {
                            errMsg = string.Empty;
                            return false;
                        }
                    }
                    catch (GaltenixException e)
                    {
                        errMsg = e.Message;
                        return false;
                    }

                    this.ImportedRoomsCount++;
                    counter++;
                    this.OnNextStep(counter, totalSteps);
                }
            }

            errMsg = string.Empty;
            return true;
        }
    }
}
