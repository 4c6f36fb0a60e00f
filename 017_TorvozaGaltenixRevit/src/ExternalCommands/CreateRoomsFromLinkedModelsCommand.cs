/*
 * Copies rooms from linked Revit models into the current model, matching rooms by the value of the
 * configuration's key attribute. Execute builds a by-name level map, opens one transaction and
 * walks every instance of every selected link. For each linked room it creates a new room when the
 * key is unknown, or moves the single existing room that shares the key, then copies number, name,
 * key and offsets. The level lookup, the level-move prompt and the duplicate warning share
 * instance fields, so remembered dialog answers apply to later rooms in the same run. Any
 * exception rolls back every room created in that run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CreateRoomsFromLinkedModelsCommand : GaltenixCommand
    {
        /// <summary>
        /// Holds the answer from the "move room to new level" dialog once its verification box is
        /// ticked, so later rooms skip the prompt; Execute never resets it.
        /// </summary>
        private TaskDialogResult rememberDifferentLevelsAnswer;
        /// <summary>
        /// Cleared when the user ticks "Do not warn" in the duplicate dialog, after which rooms
        /// with duplicated keys in the current model are skipped silently.
        /// </summary>
        private bool warnDuplicateExistingRooms = true;

        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            AttributeConfiguration config = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);

            if (config == null)
            {
                return Result.Failed;
            }

            // The configuration name is passed to the link selection; a null result ends the
            // command before any transaction is opened, still reporting Succeeded.
            var linkedModels = LinkedModelsManager.SelectLinkedDocuments(data, config.Name);
            if (linkedModels == null)
            {
                TaskDialog.Show("No linked models", "Unable to get any linked models to copy data from - aborting.");

                return Result.Succeeded;
            }

            // Build up a list with known levels in the current model
            BuildLevelInfo(data);

            Transaction tran = RevitUtils.InitializeTransaction(data.Document, null);
            if (tran.Start("Copy rooms from linked model") != TransactionStatus.Started)
            {
                TaskDialog.Show("Unable to start transaction", "Unable to create an transaction in Revit. Aborting");
                return Result.Failed;
            }
            
            // While this flag is set, LinkRoomUpdater can tell that the plugin itself is creating
            // rooms; change tracking is also paused. The finally block clears the flag and
            // restarts tracking only if it was running before.
            LinkRoomUpdater.PluginIsCreatingRooms = true;
            bool isTrackingChanges = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
            if (isTrackingChanges)
                GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
            try
            {
                var keyAttribConfig = config.KeyAttributeDefinition;
                // Creates the key attribute's instance shared parameters on the room category of
                // the current document, before any key value is read or written.
                new[] { keyAttribConfig }.CreateInstanceSharedParameters(RevitExternalRoomAttributeManager.Create(data).Category, data.Document);
                IExternalAttributeDefinition keyAttrib = keyAttribConfig.ExternalAttributeDefinition;

                if (keyAttrib.IsReadOnly)
                {
                    TaskDialog.Show("Read only attribute", string.Format("The key attribute '{0}' in configuration '{1}' is a read only attribute. Unable to write information to this value in current model. Aborting.", keyAttrib.Label, config.Name));
                    tran.RollBack(); return Result.Failed;
                }

                // Groups every room already in the current model by key string, so a linked room
                // can be matched to zero, one or several local rooms.
                Dictionary<string, List<Room>> existingRooms = GetRoomKeyDictionaryList(data.Document, keyAttrib);

                int duplicateRoomsCount = 0;
                int unplacedRoomsCount = 0;
                int newRoomsCount = 0;
                int roomsUpdated = 0;
                int addRoomsFailed = 0;

                // Counters add up over all links and instances, and the totals feed the summary
                // dialog after commit.
                foreach (LinkedModelData linkedModel in linkedModels)
                {
                    foreach (LinkedModelInstanceData linkedModelInstance in linkedModel.Instances)
                    {
                        Transform transform = linkedModelInstance.LinkTransform;
                        // The dictionary is rebuilt for each link instance, so a link placed twice
                        // counts its duplicate and empty keys twice. Its rooms are also processed
                        // twice: the first instance creates room "A", which is then added to
                        // existingRooms, so the second instance finds one match and moves that
                        // same room to its own transformed location.
                        var rooms = GetUniqueRoomKeyDictionary(linkedModel.Document, keyAttrib, ref duplicateRoomsCount);
                        foreach (var item in rooms)
                        {
                            Room linkedRoom = item.Value;
                            string roomIdValue = item.Key;

                            // Unplaced linked rooms have no LocationPoint and cannot be
                            // positioned, so they are only counted.
                            if ((linkedRoom.Location is LocationPoint) == false)
                            {
                                // # of unplaced rooms in linked model(s)
                                unplacedRoomsCount++;
                                continue;
                            }

                            // Snap to the correct level
                            Level levelInLinkedRoom = linkedRoom.Level;
                            // Returns null when the level is on the skip list or the user chooses
                            // to skip it; in that case the room counts as failed. It throws when
                            // the user aborts, which ends the whole run through the catch block
                            // below.
                            Level correspondingLevel = GetCorrespondingLevel(levelInLinkedRoom, string.Format("Room '{0}' placed on level", linkedRoom.Name));
                            if(correspondingLevel == null)
                            {
                                addRoomsFailed++;
                                continue;
                            }

                            // Stays null when the linked room has no upper limit, and
                            // UpdateRoomParams then leaves the target room's upper limit
                            // unchanged.
                            Level upperLimitLevel = null;
                            // An upper limit on the same level as the base reuses the base level,
                            // which avoids a second level lookup and prompt.
                            if (linkedRoom.UpperLimit != null && linkedRoom.UpperLimit.Name != levelInLinkedRoom.Name)
                            {
                                upperLimitLevel = GetCorrespondingLevel(linkedRoom.UpperLimit, string.Format("Upper limit for Room '{0}'", linkedRoom.Name));
                                if(upperLimitLevel == null)
                                {
                                    // # of rooms failed
                                    addRoomsFailed++;
                                    continue;
                                }
                            }
                            else if (linkedRoom.UpperLimit != null)
                            {
                                upperLimitLevel = correspondingLevel;
                            }

                            LocationPoint linkedPoint = linkedRoom.Location as LocationPoint;
                            // The link instance's transform maps the linked room's point into host
                            // coordinates. Only X and Y are kept, because the height comes from
                            // the chosen level when a room is moved.
                            XYZ copiedCoord = transform.OfPoint(linkedPoint.Point);
                            UV loc = new UV(copiedCoord.X, copiedCoord.Y);

                            Room copiedRoom = null;
                            // Two cases apply when the key is already in use. Exactly one local
                            // room is moved or re-placed. With two or more, copiedRoom stays null
                            // and the room is counted in addRoomsFailed, whether or not the
                            // warning is shown.
                            if (existingRooms.ContainsKey(roomIdValue))
                            {
                                List<Room> roomsInCurrentModel = existingRooms[roomIdValue];
                                // Empty keys never reach this match, because
                                // GetUniqueRoomKeyDictionary skips empty values.
                                if (roomsInCurrentModel.Count == 1)
                                {
                                    // There's a matching room in the current model; move this room
                                    copiedRoom = MoveRoom(data, roomsInCurrentModel[0], correspondingLevel, loc, levelInLinkedRoom);

                                    if (copiedRoom != null)
                                        roomsUpdated++;
                                }
                                else if (warnDuplicateExistingRooms)  // # of rooms skipped that already existed
                                {
                                    TaskDialog td = new TaskDialog("Skipping duplicate room");

                                    td.MainInstruction = "{0} rooms with same id '{1}' in current model".FormatWith(roomsInCurrentModel.Count, roomIdValue);
                                    td.MainContent = string.Format("{0} rooms in the current model has the same value ('{1}') in their ID attribute ('{2}',  configuration '{3}') as room '{4}' in the linked model. Unable to update from this room (don't know which room to update in current model). First room with this id in current model is: {5}.", roomsInCurrentModel.Count, roomIdValue, keyAttrib.Label, config.Name, linkedRoom.Name, roomsInCurrentModel[0].Name);
                                    td.VerificationText = "Do not warn next room with duplicate id";
                                    td.CommonButtons = TaskDialogCommonButtons.Ok;
                                    td.Show();

                                    // Unticking the box keeps the warning for the next duplicate;
                                    // ticking it silences the warning for the rest of this command
                                    // instance.
                                    warnDuplicateExistingRooms = !td.WasVerificationChecked();
                                }
                            }
                            else
                            {
                                // # of new rooms
                                copiedRoom = data.Document.Create.NewRoom(correspondingLevel, loc);
                                
                                if (copiedRoom != null)
                                {
                                    newRoomsCount++;
                                    // Registers the new room under its key so a later link
                                    // instance with the same key updates this room instead of
                                    // creating another one.
                                    existingRooms.Add(roomIdValue, new List<Room>() { copiedRoom });
                                }
                            }

                            // Attributes are copied only for a room that was actually created or
                            // moved; a null result from NewRoom or MoveRoom is counted as skipped.
                            if (copiedRoom != null)
                            {
                                UpdateRoomParams(copiedRoom, linkedRoom, upperLimitLevel, keyAttrib);
                            }
                            else
                            {
                                // # of rooms skipped due to error
                                addRoomsFailed++;
                            }
                        }                        
                    }
                }

                // The summary lists only non-zero counters, so a run that changed and skipped
                // nothing shows an empty success dialog.
                if (tran.Commit() == TransactionStatus.Committed)
                {
                    StringBuilder resultInfo = new StringBuilder();
                    if (newRoomsCount > 0)
                    {
                        resultInfo.AppendFormat("{0} new rooms added", newRoomsCount);
                        resultInfo.AppendLine();
                    }
                    if (roomsUpdated > 0)
                    {
                        resultInfo.AppendFormat("{0} rooms updated", roomsUpdated);
                        resultInfo.AppendLine();
                    }
                    if (duplicateRoomsCount > 0)
                    {
                        resultInfo.AppendFormat("{0} rooms in the linked model(s) was skipped because their ID attribute ('{1}') in current configuration ('{2}') was not unique or was empty", duplicateRoomsCount, keyAttrib.Label, config.Name);
                        resultInfo.AppendLine();
                    }
                    if (unplacedRoomsCount > 0)
                    {
                        resultInfo.AppendFormat("{0} unplaced rooms in the linked model skipped", unplacedRoomsCount);
                        resultInfo.AppendLine();
                    }
                    if (addRoomsFailed > 0)
                    {
                        resultInfo.AppendFormat("{0} rooms skipped", addRoomsFailed);
                        resultInfo.AppendLine();
                    }

                    TaskDialog.Show("Success", resultInfo.ToString());
                    return Result.Succeeded;
                }
                else
                {
                    TaskDialog.Show("Abort", "Transaction aborted");
                    return Result.Cancelled;
                }
            }
            catch (Exception)
            {
                tran.RollBack();
                throw;
            }
            finally
            {
                LinkRoomUpdater.PluginIsCreatingRooms = false;

                if (isTrackingChanges)
                    GaltenixRevitPlugin.Plugin.StartTrackingChanges();
            }
        }

        /// <summary>
        /// Copies the number, name, key value and offsets from the linked room. The upper limit is
        /// changed only when an upper-limit level was resolved.
        /// </summary>
        private void UpdateRoomParams(Room roomToUpdate, Room roomInLinkedModel, Level upperLimitLevel, IExternalAttributeDefinition keyAttribute)
        {
            // The number is set directly, while the name and key go through attribute definitions
            // that copy the parameter value from the linked room onto this room.
            roomToUpdate.Number = roomInLinkedModel.Number;

            var externalNameAttribute = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_TEXT, false);
            externalNameAttribute.CopyValueFromOtherParameter(roomInLinkedModel, roomToUpdate);

            keyAttribute.CopyValueFromOtherParameter(roomInLinkedModel, roomToUpdate);

            // Offsets are copied as raw internal values from the linked room's base and limit
            // offsets onto the room's lower and upper offset parameters.
            double baseOffset = roomInLinkedModel.BaseOffset;
            double heightOffset = roomInLinkedModel.LimitOffset;

            Parameter basePara = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
            Parameter topPara = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);

            basePara.Set(baseOffset);
            topPara.Set(heightOffset);

            if(upperLimitLevel != null)
                roomToUpdate.UpperLimit = upperLimitLevel;
        }

        /// <summary>
        /// Chooses one of three paths. An unplaced local room is placed on the target level. A room
        /// on a level with a different UniqueId goes through the level-change prompt. Otherwise the
        /// room is moved in place. A placed room whose Level is null takes the in-place path.
        /// </summary>
        private Room MoveRoom(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
        {
            Room copiedRoom = null;
            Level currentRoomLevel = existingRoom.Level;
            
            LocationPoint loc = existingRoom.Location as LocationPoint;
            if(loc == null)
            {
                copiedRoom = MoveUnplacedRoom(data, existingRoom, toLocation, addToLevel);
            }
            else if (currentRoomLevel != null && currentRoomLevel.UniqueId != addToLevel.UniqueId)
            {
                // Need to move the room to a different level
                copiedRoom = MoveRoomToDifferentLevel(data, existingRoom, currentRoomLevel, addToLevel, toLocation, levelInLinkedRoom);
            }
            else
            {
                // The room exists in the correct level already, just move it
                if (loc.Point.X != toLocation.U || loc.Point.Y != toLocation.V)
                {
                    // The point is rewritten only when X or Y differs by exact comparison, and Z
                    // is set to the target level's elevation.
                    loc.Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
                }

                copiedRoom = existingRoom;
            }

            return copiedRoom;
        }

        /// <summary>
        /// Returns null, after a message, whenever placement fails, which the caller counts as a
        /// skipped room.
        /// </summary>
        private Room MoveUnplacedRoom(IRevitCommandData data, Room existingRoom, UV toLocation, Level addToLevel)
        {
            // Unplaced rooms can be imported by creating a room on the destination level and then move it to the correct location
            PlanCircuit circuit = null;

            // Takes the first non-null circuit in the target level's plan topology; with no
            // room-bounding elements there is no circuit and the room cannot be placed.
            PlanTopology topology = data.Document.get_PlanTopology(addToLevel);
            foreach (PlanCircuit planCircuit in topology.Circuits)
            {
                if (planCircuit != null)
                {
                    circuit = planCircuit;
                    break;
                }
            }

            if (circuit == null)
            {
                TaskDialog.Show("Error", string.Format("Unable to place room '{0}' in level '{1}'. No bounding objects. Make sure that linked models are room bounding.", existingRoom.Name, addToLevel.Name));
                return null;
            }

            Room newRoom;
            
            try
            {
                // This NewRoom overload places the existing unplaced room inside the circuit, and
                // the code below then moves its point to the wanted location. A Revit exception
                // here is wrapped in a GaltenixException and aborts the whole run.
                newRoom = data.Document.Create.NewRoom(existingRoom, circuit);
            }
            catch (Exception ex)
            {
                throw new GaltenixException("Unable to create new room. Make sure you have the latest updates (Service Packs) for Revit installed.", ex);
            }

            if (newRoom == null)
            {
                TaskDialog.Show("Error", string.Format("Unable to place room {0} in level {1}", existingRoom.Name, addToLevel.Name));
                return null;
            }

            LocationPoint loc = newRoom.Location as LocationPoint;
            if (loc == null)
            {
                TaskDialog.Show("Error", string.Format("Location of new room '{0}' is null. Unable to move to correct location", newRoom.Name));
                return null;
            }
            loc.Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);

            return newRoom;
        }

        /// <summary>
        /// The existing room is placed on another level than the linked one. A remembered answer is
        /// reused; otherwise the user chooses to move or skip. A remembered "skip" silently skips
        /// every later room of this kind.
        /// </summary>
        private Room MoveRoomToDifferentLevel(IRevitCommandData data, Room existingRoom, Level existingLevel, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
        {
            TaskDialogResult answer = rememberDifferentLevelsAnswer;
            if (answer == TaskDialogResult.None)
            {
                TaskDialog td = new TaskDialog("Move room to new level");
                td.MainInstruction = "Room at different level. Unplace and add at correct level?";
                td.MainContent = string.Format("Room '{0}' is at level {1} in current model, in the linked model it is at level {2}.", existingRoom.Name, existingLevel.Name, levelInLinkedRoom.Name);
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Move room to the correct level");
                td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Skip this room");
                td.CommonButtons = TaskDialogCommonButtons.None;
                td.VerificationText = "Do the same for the other rooms at different levels";

                answer = td.Show();
                if (td.WasVerificationChecked())
                {
                    this.rememberDifferentLevelsAnswer = answer;
                }
            }

            // Moving means unplacing the room and re-placing it on the target level through
            // MoveUnplacedRoom. Any other answer, including closing the dialog, returns null, so
            // the room counts as skipped.
            if (answer == TaskDialogResult.CommandLink1)
            {
                existingRoom.Unplace();
                return MoveUnplacedRoom(data, existingRoom, toLocation, addToLevel);
            }

            return null;
        }

        /// <summary>
        /// Convert.ToString turns a missing value into an empty string, so local rooms without a
        /// key are grouped under "". Linked rooms never use that key because
        /// GetUniqueRoomKeyDictionary drops empty values.
        /// </summary>
        private Dictionary<string, List<Room>> GetRoomKeyDictionaryList(Document doc, IExternalAttributeDefinition keyAttrib)
        {
            Dictionary<string, List<Room>> returnDictionary = new Dictionary<string, List<Room>>();
            
            IList<Element> roomList = new FilteredElementCollector(doc).WherePasses(new RoomFilter()).ToElements();
            foreach (Room room in roomList)
            {
                string keyAttribValue = Convert.ToString(RevitUtils.GetElementValue(doc, room, keyAttrib));
                if (returnDictionary.ContainsKey(keyAttribValue))
                {
                    returnDictionary[keyAttribValue].Add(room);
                }
                else
                {
                    returnDictionary.Add(keyAttribValue, new List<Room>(){ room});
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// Keeps only rooms whose non-empty key occurs once in the document. For example, three
        /// rooms keyed "A": the first is added, the second removes it, marks "A" as duplicate and
        /// adds 2, and the third adds 1, so no "A" entry remains and the count rises by 3. Every
        /// empty key adds 1.
        /// </summary>
        private Dictionary<string, Room> GetUniqueRoomKeyDictionary(Document doc, IExternalAttributeDefinition keyAttrib, ref int duplicateRoomsCount)
        {
            IList<Element> roomList = new FilteredElementCollector(doc).WherePasses(new RoomFilter()).ToElements();
            Dictionary<string, Room> resulDict = new Dictionary<string, Room>();
            HashSet<string> duplicatesRoomIds = new HashSet<string>();

            foreach (Room room in roomList)
            {
                string keyAttribValue = Convert.ToString(RevitUtils.GetElementValue(doc, room, keyAttrib));

                if (string.IsNullOrEmpty(keyAttribValue) || duplicatesRoomIds.Contains(keyAttribValue))
                {
                    duplicateRoomsCount++;
                }
                else if (resulDict.ContainsKey(keyAttribValue))
                {
                    duplicatesRoomIds.Add(keyAttribValue);

                    resulDict.Remove(keyAttribValue);
                    duplicateRoomsCount += 2;
                }
                else
                {
                    resulDict.Add(keyAttribValue, room);
                }
            }

            return resulDict;
        }

        /// <summary>
        /// Builds up a list with the levels by name in the current model
        /// </summary>
        private void BuildLevelInfo(IRevitCommandData data)
        {
            // The ignore sets are reset on every Execute, so "skip level" and "use anyway" answers
            // last only for one run.
            ignoreRoomsOnLevels = new HashSet<string>();
            ignoreElevationWarningOnLevels = new HashSet<string>();
            IList<Element> levelElements = new FilteredElementCollector(data.Document).OfClass(typeof(Level)).ToElements();
            levelsInModel = new Dictionary<string, Level>();
            foreach (Level l in levelElements)
            {
                // Levels are keyed by name because linked levels are matched to host levels by
                // name only.
                levelsInModel.Add(l.Name, l);
            }
        }

        /// <summary>
        /// Gets the corresponding level in current model based on a level in a linked model. 
        /// For example, the base level for the room.
        /// Returns null if the level is not available in the current model or elevations doesn't matchup
        /// </summary>
        private Level GetCorrespondingLevel(Level basedOnLevel, string levelUsageWarning)
        {
            // A null level yields null, which the caller counts as a failed room.
            if(basedOnLevel != null)
            {
                if(ignoreRoomsOnLevels.Contains(basedOnLevel.Name))
                {
                    return null;
                }
                else if(levelsInModel.ContainsKey(basedOnLevel.Name))
                {
                    Level levelInModel = levelsInModel[basedOnLevel.Name];
                    // Elevations are compared exactly. A mismatch prompts once per level name
                    // unless the user chose "use anyway", which stores the name so later rooms on
                    // that level pass without asking.
                    if(levelInModel.Elevation != basedOnLevel.Elevation && !ignoreElevationWarningOnLevels.Contains(basedOnLevel.Name))
                    {
                        TaskDialog td = new TaskDialog("Levels at different Elevation");
                        td.MainInstruction = string.Format("Level '{0}' has different Elevation", basedOnLevel.Name);
                        td.MainContent = string.Format("{0}. Level {1} in current model is at Elevation {2}, but level {3} in linked model at elevation {4}. You should consider copying levels with monitoring from the linked model to avoid this.", levelUsageWarning, levelInModel.Name, levelInModel.Elevation, basedOnLevel.Name, basedOnLevel.Elevation);
                        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, string.Format("Use level '{0}' anyway.", levelInModel.Name));
                        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, string.Format("Skip all rooms with reference to level '{0}'", basedOnLevel.Name));
                        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, "Abort copy rooms");
                        td.CommonButtons = TaskDialogCommonButtons.Cancel;

                        TaskDialogResult result = td.Show();
                        if (result == TaskDialogResult.CommandLink1)
                        {
                            ignoreElevationWarningOnLevels.Add(basedOnLevel.Name);
                        }
                        else if(result == TaskDialogResult.CommandLink2)
                        {
                            ignoreRoomsOnLevels.Add(basedOnLevel.Name);
                            return null;
                        }
                        else
                        {
                            // Both the Cancel button and the abort link end here, and Execute
                            // rolls back the transaction.
                            throw new GaltenixException(string.Format("Abort getting corresponding level for '{0}'", basedOnLevel.Name));
                        }
                    }

                    return levelInModel;
                }
                else
                {
                    var td = new TaskDialog("Unknown level") { MainInstruction = string.Format("Unable to locate level '{0}' in current model.", basedOnLevel.Name), MainContent = string.Format("{0}. No level with this name exists in the current model. You should consider copying levels with monitoring from the linked model or create them manually.", levelUsageWarning) };
                    td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, string.Format("Skip all rooms with reference to level '{0}'", basedOnLevel.Name));
                    td.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Abort copy rooms");
                    td.CommonButtons = TaskDialogCommonButtons.Cancel;

                    TaskDialogResult result = td.Show();
                    // Only the skip link continues. The level name is stored, so every later room
                    // referring to it returns null at the check above without a prompt.
                    if (result != TaskDialogResult.CommandLink1)
                    {
                        throw new GaltenixException(string.Format("Abort getting corresponding level for '{0}'", basedOnLevel.Name));
                    }
                    ignoreRoomsOnLevels.Add(basedOnLevel.Name);
                }
            }

            return null;
        }

        private Room MoveRoomWorkaround(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation)
        {
            Room copiedRoom = null;
            data.Document.Delete(existingRoom.Id);
            
            try
            {
                copiedRoom = data.Document.Create.NewRoom(addToLevel, toLocation);
            }
            catch (Exception ex)
            {
                throw new GaltenixException("Unable to move the room within the level by deleting and recreating it again.", ex);
            }

            return copiedRoom;
        }

        #region ignoreDialog
        /// <summary>
        /// Shared lookup state: filled by BuildLevelInfo, and read and extended by
        /// GetCorrespondingLevel as the user answers level dialogs.
        /// </summary>
        HashSet<string> ignoreRoomsOnLevels;
        HashSet<string> ignoreElevationWarningOnLevels;
        Dictionary<string, Level> levelsInModel;

        #endregion
    }
}
