/*
 * Writes chosen Revit rooms into the database level by level. A level that exists only as a
 * virtual graph node is first created through the level builder; then each of its rooms is
 * created, saved, given any non-default configured attributes, linked to its source element
 * through key data and synced. Progress and cancellation go through the OnNextStep and Continue
 * delegates, which must both be set before ImportRooms is called. Any failure or cancellation
 * returns false at once with a message, and work already written stays in place.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.ORM;
    using Torvoza.Galtenix.Revit.Classes;

    public class RoomImporter
    {
        private readonly CreateRoomLevelInDbHelper dbRoomLevelBuilder;

        private readonly Integration.Concepts.Syncing.SyncDataManagerBase syncManager;

        private readonly IAttributeConfigurationPersisted attributeConfiguration;

        public RoomImporter(
            CreateRoomLevelInDbHelper dbRoomLevelBuilder, 
            Integration.Concepts.Syncing.SyncDataManagerBase syncManager, 
            IAttributeConfigurationPersisted attributeConfiguration)
        {
            this.dbRoomLevelBuilder = dbRoomLevelBuilder;
            this.syncManager = syncManager;
            this.attributeConfiguration = attributeConfiguration;
        }

        /// <summary>
        /// Receives the current step and the total step count after each level and after each room.
        /// </summary>
        public Action<int, int> OnNextStep { private get; set; }

        /// <summary>
        /// Checked before every level and every room; returning false cancels the import.
        /// </summary>
        public Func<bool> Continue { private get; set; }

        /// <summary>
        /// Counts only levels created from virtual nodes. It is never reset, so it adds up over
        /// repeated calls on the same instance.
        /// </summary>
        public int ImportedLevelsCount { get; private set; }

        public int ImportedRoomsCount { get; private set; }

        public bool ImportRooms(IEnumerable<ILevelToBeImported> levelsToBeImported, out string errMsg)
        {
            int currentStep = 0;
            var levelsToBeImportedList = levelsToBeImported.ToList();

            // One step per level plus one per room; for example, two levels with 3 and 4 rooms
            // give 9 steps.
            int numOfSteps = levelsToBeImportedList.Sum(lvl => lvl.RoomsToBeImported.Count()) + levelsToBeImportedList.Count;

            foreach (var levelToBeImported in levelsToBeImportedList)
            {
                if (!this.Continue())
                {
                    errMsg = Language.GetLang("LANG_THE_OPERATION_WAS_CANCELLED_BY_USER");
                    return false;
                }

                if (levelToBeImported.LevelDefinition.IsVirtualNode)
                {
                    if (!this.dbRoomLevelBuilder.CreateRoomLevelInDatabase(levelToBeImported.LevelDefinition, out errMsg))
                    {
                        return false;
                    }

                    this.ImportedLevelsCount++;
                }

                ++currentStep;
                this.OnNextStep(currentStep, numOfSteps);

                // These values are recomputed for each level. External attributes are the
                // configured database attributes that the room builder does not already provide by
                // default.
                var disableEditRoomNames = ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("disable-edit-roomnames");
                var roomBuilder = ProjectBase.CurrentInstance.RoomBuilder;
                var defaultAttributes = roomBuilder.GetDefaultAttributeDefinitions();
                var externalAttributes = this.attributeConfiguration.AllGaltenixDbAttributes.Where(attribute => !defaultAttributes.Contains(attribute)).ToList();

                foreach (var roomToBeImported in levelToBeImported.RoomsToBeImported)
                {
                    if (!this.Continue())
                    {
                        errMsg = Language.GetLang("LANG_THE_OPERATION_WAS_CANCELLED_BY_USER");
                        return false;
                    }

                    var newRoom = roomBuilder.CreateNewItem();

                    // When the preference is on, the room keeps the name given by CreateNewItem.
                    if (!disableEditRoomNames)
                    {
                        newRoom.Name = roomToBeImported.FromRoom.Name;
                    }

                    // For a virtual level, this record is read only after the creation step above
                    // has run for it.
                    newRoom.Level = (DbItem)levelToBeImported.LevelDefinition.RoomLevelInDb;
                    // A failed save ends the import with an empty message, before any key data is
                    // written.
                    if (!newRoom.Save())
                    {
                        errMsg = string.Empty;
                        return false;
                    }

                    if (externalAttributes.Any())
                    {
                        roomBuilder.Reload(newRoom, externalAttributes);
                    }

                    if (!this.syncManager.WriteKeyData(newRoom, roomToBeImported.FromRoom, null, null))
                    {
                        errMsg = string.Format(Language.GetLang("LANG_NOT_ABLE_TO_WRITE_A_KEY_DATA_FOR_A_ROOM"), newRoom.Number);
                        return false;
                    }

                    this.syncManager.SyncItemData(newRoom, roomToBeImported.FromRoom, true, true, false);

                    this.ImportedRoomsCount++;

                    ++currentStep;
                    this.OnNextStep(currentStep, numOfSteps);
                }                  
            }

            errMsg = string.Empty;
            return true;
        }
    }
}
