/*
 * Copies rooms from the selected linked Revit models into the current model, matching rooms by a
 * key attribute taken from the room attribute configuration. Execute does all the work inside one
 * manual transaction: it ensures the shared parameters exist, indexes current rooms by key, and
 * then walks every instance of every selected link. For each keyed linked room it maps the levels,
 * then moves a matching current room or creates a new one, and copies number, name, configured
 * attributes, offsets and upper limit. Keys already handled are remembered, and current rooms
 * whose keys were never reached can be deleted on request. The dialog answers kept in fields
 * persist across the whole loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Infrastructure;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Updater;
using Torvoza.Galtenix.Revit.Views;
using PGK.Extensions;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Language = global::Torvoza.Galtenix.Language.Language;

	/// <summary>
	/// Manual regeneration and transaction modes mean Revit opens no transaction for this command,
	/// so Execute must start, commit or roll back its own.
	/// </summary>
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class CreateRoomsFromLinkedModelsCommand : GaltenixCommand
	{
		/// <summary>
		/// Passed to DocumentLevelHelper and used by MoveRoom to decide whether a room's X or Y
		/// differs enough to be rewritten. For example, X 10.0000 against a target of 10.0005
		/// differs by 0.0005, which is below the tolerance, so the point is left as it is.
		/// </summary>
		private const double TOLERANCE = 0.001f;

		/// <summary>
		/// Both flags start true. Ticking the verification box in the matching warning dialog
		/// clears the flag, so later duplicates of that kind are skipped without a dialog.
		/// </summary>
		private bool warnDuplicateExistingRooms = true;
		private bool warnDuplicateProcessed = true;

		/// <summary>
		/// While this equals TaskDialogResult.None, MoveRoomToDifferentLevel asks about every room
		/// on a different level. Once the user ticks the verification box, the chosen answer is
		/// stored here and reused.
		/// </summary>
		private TaskDialogResult rememberDifferentLevelsAnswer;

		protected override Result Execute(Torvoza.Galtenix.Revit.Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			// Without a room configuration there is no key attribute to match on, so the command
			// fails before any dialog is shown.
			IAttributeConfigurationPersisted roomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
			if (roomAttributeConfiguration == null)
			{
				return Result.Failed;
			}

			IAttributeConfigurationPersisted duplicateAttributeConfiguration = null;
			bool onlyVisibleRooms;
			// The selection dialog can replace the configuration through the ref parameter. It
			// returns null when the user backs out, which ends the command as a success with
			// nothing changed. onlyVisibleRooms restricts both the linked and the current room
			// lookups.
			IEnumerable<LinkedModelData> linkedModelsWithSelectedRooms = LinkedModelsManager.SelectLinkedDocuments(data, ref roomAttributeConfiguration, ref duplicateAttributeConfiguration, out onlyVisibleRooms);
			if (linkedModelsWithSelectedRooms == null)
				return Result.Succeeded;

			// RoomKeys builds the key-to-element maps. The current model gets a list of ids per
			// key, so duplicates are kept, while each link gets one id per key.
			RoomKeys roomKeys = new RoomKeys();

			// Level information for the current document is collected before the transaction
			// starts, so that GetCorrespondingLevel can map each linked level to a host level.
			DocumentLevelHelper levelHelper = new DocumentLevelHelper(TOLERANCE);
			levelHelper.BuildLevelInfo(data);

			// Starts a transaction for the external command
			Autodesk.Revit.DB.Transaction transaction = RevitUtils.InitializeTransaction(data.Document);
			// If the transaction cannot start, the command returns before the updater flag or
			// change tracking are touched, so there is nothing to restore.
			if (transaction.Start(Language.GetLang("LANG_COPY_ROOMS_FROM_LINKED_MODEL")) != Autodesk.Revit.DB.TransactionStatus.Started)
			{
				TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
				return Result.Failed;
			}

			// Avoid that the LinkUpdater try to change every room we are creating/editing/moving
			LinkRoomUpdater.PluginIsCreatingRooms = true;

			// Change tracking is paused for the whole run. The finally block restarts it only if
			// it was running here.
			bool trackChangesRunning = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
			if (trackChangesRunning)
			{
				GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
			}

			// Any exception rolls back and rethrows. The finally block resets the updater flag and
			// tracking on every exit, including the early returns for a read-only key and a failed
			// commit.
			try
			{
				var keyAttributeConfigurationElement = roomAttributeConfiguration.KeyAttributeDefinition;
				// The key attribute is ensured as an instance shared parameter on the room
				// category before its definition is read and checked.
				RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { keyAttributeConfigurationElement }, RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

				IExternalAttributeDefinition roomKeyRevitParameter = keyAttributeConfigurationElement.ExternalAttributeDefinition;
				// The key must be writable. Otherwise the transaction is rolled back and the
				// command fails, and the finally block still restores the plugin state.
				if (roomKeyRevitParameter.IsReadOnly)
				{
					TaskDialog.Show(Language.GetLang("LANG_READ_ONLY_ATTRIBUTE"), String.Format(Language.GetLang("LANG_THE_KEY_ATTRIBUTE_X_IN_CONFIGURATION_X_IS_A_READ_ONLY_ATTRIBUTE"), roomKeyRevitParameter.Label, roomAttributeConfiguration.Name));
					transaction.RollBack();
					return Result.Failed;
				}

				// Creates the shared parameter if it does not exist in the current model
				RevitUtilsExtensions.CreateInstanceSharedParameters(
					roomAttributeConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || !a.ExternalAttributeDefinition.IsReadOnly),
					RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

				// Get all writable external attribute definitions (shared parameters) defined in the current configuration.
				// We'll then search only for the existing ones in rooms we're going to work on
				List<IExternalAttributeDefinition> allAttributes = (from a in roomAttributeConfiguration.Elements
																	select a.ExternalAttributeDefinition into e
																	where e != null && !e.IsReadOnly
																	select e)
															  .ToList();

				// Informations about rooms in current model
				var currentRoomsInCurrentModel = roomKeys.GetDictionaryList<Room>(data.Document, roomKeyRevitParameter, onlyVisibleRooms);

				// Rooms Counter
				int roomInLinkedCount = 0;
				// roomInLinkedCount is filled by reference inside GetUniqueDictionary and later
				// reported as skipped linked rooms. unplacedRooms counts linked rooms without a
				// location point. roomsSkipped collects rooms dropped for unmatched levels,
				// duplicates or failed creation.
				int unplacedRooms = 0;
				int roomsAdded = 0;
				int roomsMoved = 0;
				int roomsUpdated = 0;
				int roomsSkipped = 0;

				// Rooms already added in the current model
				Dictionary<string, Room> roomsProcessed = new Dictionary<string, Room>();

				// A link document may have several instances, each with its own transform. The
				// second instance yields the same keys, which are then already in roomsProcessed
				// and are handled as duplicates.
				foreach (LinkedModelData linkedModelData in linkedModelsWithSelectedRooms)
				{
					// The link's room map is rebuilt for each instance. Only the transform differs
					// between instances of the same document.
					foreach (LinkedModelInstanceData linkedModelInstanceData in linkedModelData.Instances)
					{
						// Get the transformation of the linked model
						Transform linkTransform = linkedModelInstanceData.LinkTransform;

						// Get all rooms of the link, with the key sorted
						var allRoomsInLink = roomKeys.GetUniqueDictionary<Room>(linkedModelData.Document, roomKeyRevitParameter, ref roomInLinkedCount, onlyVisibleRooms);
						foreach (KeyValuePair<string, ElementId> roomInLinkedData in allRoomsInLink)
						{
							// This room is the one in the Linked Model
							Room roomInLinkedModel = linkedModelData.Document.GetElement(roomInLinkedData.Value) as Room;

							// Ids that do not resolve to a Room are dropped without being counted
							// anywhere.
							if (roomInLinkedModel == null)
								continue;

							string roomInLinkedModelKey = roomInLinkedData.Key;

							// In Current model we could have more than one room with the same KEY
							// in this case don't copy the attributes and move the room minimally
							bool hasSameKeyInOtherLinkedRooms = false;

							// Only placed rooms are processed
							if (roomInLinkedModel.Location is LocationPoint)
							{
								// Get the level by the local id
								Level roomInLinkedModelLevel = (Level)roomInLinkedModel.Document.GetElement(roomInLinkedModel.LevelId);
								// Get the corresponding level in the current model
								Level correspondingLevel =
									levelHelper.GetCorrespondingLevel(roomInLinkedModelLevel,
									                                  String.Format(
										                                  Language.GetLang(
											                                  "LANG_ROOM_X_PLACED_ON_LEVEL"),
										                                  roomInLinkedModel.Name));

								// When no host level matches, the room is skipped before its key
								// is recorded. A current room with that key is therefore offered
								// later as superfluous.
								if (correspondingLevel == null)
								{
									// One of the build level has not been found in the current model
									roomsSkipped++;
									continue;
								}

								// Get the room upper limit and retrieve the corresponding level in the current model
								Level roomUpperLimit = null;
								// The upper limit is only matched when it is a level other than
								// the room's own; otherwise the corresponding base level is used.
								if (roomInLinkedModel.UpperLimit != null && roomInLinkedModel.UpperLimit.Name != roomInLinkedModelLevel.Name)
								{
									// A distinct upper-limit level must also be found in the host.
									// Otherwise the whole room is skipped and, like an unmatched
									// base level, its key stays unrecorded.
									roomUpperLimit =
										levelHelper.GetCorrespondingLevel(
											roomInLinkedModel.UpperLimit,
											String.Format(Language.GetLang("LANG_UPPER_LIMIT_FOR_ROOM_X"), roomInLinkedModel.Name));

									if (roomUpperLimit == null)
									{
										// Couldn't get the upper limit level in the current model
										roomsSkipped++;
										continue;
									}
								}
								else if (roomInLinkedModel.UpperLimit != null)
								{
									// When the upper limit has the same name as the base level,
									// the already matched base level is reused instead of a second
									// lookup.
									roomUpperLimit = correspondingLevel;
								}

								// Get the located point
								var locatedPoint = roomInLinkedModel.Location as LocationPoint;

								// The link transform maps the point into host coordinates, and Z
								// is then dropped because placement uses the level. For example, a
								// translation of (100, 0, 0) turns the point (5, 5, 0) into the
								// location (105, 5).
								var translatedPoint = linkTransform.OfPoint(locatedPoint.Point);
								var location = new UV(translatedPoint.X, translatedPoint.Y);
								Room createdOrMovedRoom = null;

								// Check if the room exist in the current model
								if (currentRoomsInCurrentModel.ContainsKey(roomInLinkedModelKey))
								{
									var currentRoomList = currentRoomsInCurrentModel[roomInLinkedModelKey];

									// Only the first current room with the key is fetched. If it
									// is not a Room, the linked room is passed over without
									// counting and without recording the key.
									var roomToMove = data.Document.GetElement(currentRoomList[0]) as Room;
									if (roomToMove == null)
										continue;

									// With exactly one unprocessed match, MoveRoom relocates the
									// room. Its null result (a skipped level change or a failed
									// placement) still leaves the existing room as the target for
									// attribute copying. A room already in place also counts as
									// moved.
									if (currentRoomList.Count == 1 && !roomsProcessed.ContainsKey(roomInLinkedModelKey))
									{
										// Move the room, the move function checks if it's at the
										// right level and moves it eventually
										createdOrMovedRoom = MoveRoom(data, roomToMove, correspondingLevel, location, roomInLinkedModelLevel);
										if (createdOrMovedRoom != null)
											roomsMoved++;
										else
											createdOrMovedRoom = roomToMove;

									}
									else if (currentRoomList.Count > 1 && warnDuplicateExistingRooms)
									{
										// With several current rooms sharing the key, nothing is
										// moved and createdOrMovedRoom stays null, so the room
										// ends up in roomsSkipped. The dialog appears only while
										// warnDuplicateExistingRooms is set.
										TaskDialog duplicateRoomInCurrentModel = new TaskDialog(Language.GetLang("LANG_SKIPPING_DUPLICATE_ROOM"));
										duplicateRoomInCurrentModel.MainInstruction = Language.GetLang("LANG_X_ROOMS_WITH_SAME_ID_X_IN_CURRENT_MODEL").FormatWith(currentRoomList.Count, roomInLinkedModelKey);
										duplicateRoomInCurrentModel.MainContent = String.Format(Language.GetLang("LANG_X_ROOMS_IN_THE_CURRENT_MODEL_HAS_THE_SAME_VALUE_X_IN_THEIR_ID_ATTRIBUTE"), 
											currentRoomList.Count, roomInLinkedModelKey, roomKeyRevitParameter.Label, roomAttributeConfiguration.Name, roomInLinkedModel.Name, roomToMove.Name);
										duplicateRoomInCurrentModel.VerificationText = Language.GetLang("LANG_DO_NOT_WARN_NEXT_ROOM_WITH_DUPLICATE_ID");
										duplicateRoomInCurrentModel.CommonButtons = TaskDialogCommonButtons.Ok;
										duplicateRoomInCurrentModel.Show();

										// Ticking the verification box turns off this warning for
										// the rest of the run.
										warnDuplicateExistingRooms = !duplicateRoomInCurrentModel.WasVerificationChecked();
									}
									// The first linked room with a key records it, even when the
									// current model holds several rooms with that key. All of them
									// are thereby kept out of the superfluous-room deletion.
									if (roomsProcessed.ContainsKey(roomInLinkedModelKey))
									{
										// Another room with the same id, in a different Link, has been already processed
										if (warnDuplicateProcessed)
										{
											WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelKey, roomKeyRevitParameter, roomAttributeConfiguration, roomInLinkedModel);
										}
										hasSameKeyInOtherLinkedRooms = true;
									}
									else if (!roomsProcessed.ContainsKey(roomInLinkedModelKey))
									{
										// Room is new, add the first one and mark it as processed
										roomsProcessed.Add(roomInLinkedModelKey, roomToMove);
									}
								}
								else
								{
									// Another room with the same id, in a different Link, has been already processed
									if (roomsProcessed.ContainsKey(roomInLinkedModelKey))
									{
										// This is the same duplicate warning as above, for a key
										// that has no current room but was already created from an
										// earlier link or instance.
										if (warnDuplicateProcessed)
										{
											WarnUserAboutIgnoredDuplicatesFromDifferentLinks(roomInLinkedModelKey, roomKeyRevitParameter, roomAttributeConfiguration, roomInLinkedModel);
										}
										hasSameKeyInOtherLinkedRooms = true;
									}
									else
									{
										// Add a new room in the correct level
										createdOrMovedRoom = data.Document.Create.NewRoom(correspondingLevel, location);
										if (createdOrMovedRoom != null)
										{
											roomsAdded++;
											roomsProcessed.Add(roomInLinkedModelKey, createdOrMovedRoom);
										}
									}
								}

								// A room have been added or moved, copy the attributes
								if (createdOrMovedRoom != null && !hasSameKeyInOtherLinkedRooms)
								{
									// Attributes are copied only for a room resolved in this pass
									// that is not a duplicate. roomsUpdated counts each copy even
									// when the values were already equal.
									UpdateRoomParams(createdOrMovedRoom, roomInLinkedModel, roomUpperLimit, allAttributes);
									roomsUpdated++;
								}
								else
								{
									// This covers duplicates, rooms with several current matches
									// and failed creations.
									roomsSkipped++;
								}
							}
							else
							{
								unplacedRooms++;
							}
						} // End Get all rooms of current linked
					}
				} // End for foreach linked room

				// Rooms are moved not deleted, so they are still on the rooms list
				List<ElementId> superfluousRooms = new List<ElementId>();
				// Any current key that no linked room recorded is superfluous. This includes keys
				// whose linked room was skipped for an unmatched level or whose existing element
				// was not a Room.
				foreach (KeyValuePair<string, List<ElementId>> roomElementIds in currentRoomsInCurrentModel)
				{
					string roomInCurrentModelKey = roomElementIds.Key;
					if (!roomsProcessed.ContainsKey(roomInCurrentModelKey))
					{
						superfluousRooms.AddRange(roomElementIds.Value);
					}
				}
				int roomdDeleted = 0;
				if (superfluousRooms.Count > 0)
				{
					TaskDialog deleteSuperfluousRoomsDialog = new TaskDialog(Language.GetLang("LANG_SUPERFLUOUS_ROOMS_IN_CURRENT_MODEL"));
					deleteSuperfluousRoomsDialog.MainContent = String.Format(Language.GetLang("LANG_THERE_ARE_CURRENTLY_X_ROOMS_IN_THE_CURRENT_MODEL_THAT_DO_NOT_EXIST_IN_THE_LINKED_MODELS"), superfluousRooms.Count);
					deleteSuperfluousRoomsDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_DELETE_SUPERFLUOUS_ROOMS"));
					deleteSuperfluousRoomsDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_IGNORE_SUPERFLUOUS_ROOMS"));
					// Only the first command link deletes. The ignore link, or closing the dialog,
					// leaves every room in place.
					TaskDialogResult userInput = deleteSuperfluousRoomsDialog.Show();
					if (userInput == TaskDialogResult.CommandLink1)
					{
						roomdDeleted = DeleteRoomsFromModel(data, superfluousRooms);
					}
				}

				// Commit all
				if (transaction.Commit() != Autodesk.Revit.DB.TransactionStatus.Committed)
				{
					// A failed commit returns Cancelled without the summary. The finally block
					// still resets the updater flag and tracking.
					TaskDialog.Show(Language.GetLang("LANG_ABORT"), Language.GetLang("LANG_TRANSACTION_ABORTED"));
					return Result.Cancelled;
				}

				// Each counter adds a line only when it is above zero. An empty summary shows no
				// dialog.
				StringBuilder messageResult = new StringBuilder();
				if (roomsAdded > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_NEW_ROOMS_ADDED"), roomsAdded);
					messageResult.AppendLine();
				}
				if (roomsMoved > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_ROOMS_MOVED"), roomsMoved);
					messageResult.AppendLine();
				}
				if (roomsUpdated > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_ROOMS_UPDATED"), roomsUpdated);
					messageResult.AppendLine();
				}

				if (roomInLinkedCount > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_ROOMS_IN_THE_LINKED_MODELS_WERE_SKIPPED"), roomInLinkedCount, roomKeyRevitParameter.Label, roomAttributeConfiguration.Name);
					messageResult.AppendLine();
				}

				if (unplacedRooms > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_UNPLACED_ROOMS_IN_THE_LINKED_MODEL_SKIPPED"), unplacedRooms);
					messageResult.AppendLine();
				}

				if (roomsSkipped > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_ROOMS_SKIPPED"), roomsSkipped);
					messageResult.AppendLine();
				}

				if (roomdDeleted > 0)
				{
					messageResult.AppendFormat(Language.GetLang("LANG_X_SUPERFLUOUS_ROOMS_DELETED"), roomdDeleted);
					messageResult.AppendLine();
				}

				if (messageResult.Length > 0)
				{
					TaskDialog.Show(Language.GetLang("LANG_SUCCESS"), messageResult.ToString());
				}

			}
			catch (Exception)
			{
				// Rolling back before rethrowing undoes every room created, moved or deleted so
				// far.
				transaction.RollBack();
				throw;
			}
			finally
			{
				// The LinkRoomUpdater flag is cleared so that updater resumes handling room
				// changes made after this command.
				LinkRoomUpdater.PluginIsCreatingRooms = false;
				if (trackChangesRunning)
				{
					GaltenixRevitPlugin.Plugin.StartTrackingChanges();
				}
			}

			return Result.Succeeded;
		}


		/// <summary>
		/// Both duplicate paths share this dialog. Ticking the verification box clears
		/// warnDuplicateProcessed, so later cross-link duplicates are skipped silently.
		/// </summary>
		private void WarnUserAboutIgnoredDuplicatesFromDifferentLinks(string roomInLinkedModelId, IExternalAttributeDefinition keyAttrib, IAttributeConfigurationPersisted roomAttributeConfiguration, Room roomInLinkedModel)
		{
			TaskDialog duplicateRoomInLinkedModels = new TaskDialog(Language.GetLang("LANG_SKIPPING_DUPLICATE_ROOM"));
			duplicateRoomInLinkedModels.MainInstruction = Language.GetLang("LANG_A_ROOM_WITH_ID_X_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS").FormatWith(roomInLinkedModelId);
			duplicateRoomInLinkedModels.MainContent = String.Format(Language.GetLang("LANG_A_ROOM_WITH_ID_X_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS_O"), roomInLinkedModelId, keyAttrib.Label, roomAttributeConfiguration.Name, roomInLinkedModel.Name); ;
			duplicateRoomInLinkedModels.VerificationText = Language.GetLang("LANG_DO_NOT_WARN_NEXT_ROOM_WITH_DUPLICATE_ID");
			duplicateRoomInLinkedModels.CommonButtons = TaskDialogCommonButtons.Ok;
			duplicateRoomInLinkedModels.Show();

			warnDuplicateProcessed = !duplicateRoomInLinkedModels.WasVerificationChecked();
		}


		/// <summary>
		/// The number is assigned directly and the name is copied through the ROOM_NAME built-in
		/// parameter. Then every configured RevitExternalAttributeDefinition that has a parameter
		/// on the linked room is copied, and other definition types are dropped by OfType. The
		/// upper limit is replaced only when a level was matched, so otherwise the room keeps its
		/// current limit.
		/// </summary>
		private void UpdateRoomParams(Room roomToUpdate, Room roomInLinkedModel, Level upperLimitLevel, IEnumerable<IExternalAttributeDefinition> allAttributes)
		{
			roomToUpdate.Number = roomInLinkedModel.Number;

			RevitExternalAttributeDefinition nameAttribute = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_DATA, false);
			RevitUtils.CopyPropertyValues(roomInLinkedModel, roomToUpdate, nameAttribute);

			// Copy all attributes defined in the current configuration
			allAttributes.OfType<RevitExternalAttributeDefinition>().Where(a => a.GetParameterFrom(roomInLinkedModel) != null).ForEach(a => RevitUtils.CopyPropertyValues(roomInLinkedModel, roomToUpdate, a));

			// Base and top offset
			double roomInLinkedModelBaseOffset = roomInLinkedModel.BaseOffset;
			// Base and limit offsets are copied unchanged, as raw values in Revit's internal
			// length units.
			double roomInLinkedModelLimitOffset = roomInLinkedModel.LimitOffset;

			Autodesk.Revit.DB.Parameter roomBaseOffsetParam = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
			Autodesk.Revit.DB.Parameter roomUpperOffsetParam = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);
			roomBaseOffsetParam.Set(roomInLinkedModelBaseOffset);
			roomUpperOffsetParam.Set(roomInLinkedModelLimitOffset);

			// Upper limit level
			if (upperLimitLevel != null)
			{
				roomToUpdate.UpperLimit = upperLimitLevel;
			}
		}

		/// <summary>
		/// MoveRoom chooses one of three paths. An unplaced current room is placed directly on the
		/// target level. A room on a level with a different UniqueId goes through the level-change
		/// prompt. A room on the same level has only its point adjusted.
		/// </summary>
		private Room MoveRoom(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
		{
            // The room could have been moved from/to a different level inside the current model
			Room addedRoom = null;

			Level existingRoomLevel = (Level)existingRoom.Document.GetElement(existingRoom.LevelId);
			LocationPoint existingRoomLocation = existingRoom.Location as LocationPoint;
			// A current room without a location point is placed on the target level without asking
			// the user.
			if (existingRoomLocation == null)
			{
				addedRoom = MoveUnplacedRoom(data, existingRoom, toLocation, addToLevel);
			}
			else if (existingRoomLevel != null && existingRoomLevel.UniqueId != addToLevel.UniqueId)
			{
				// Room at a different levelfrom specific level in the linked model
				addedRoom = MoveRoomToDifferentLevel(data, existingRoom, existingRoomLevel, addToLevel, toLocation, levelInLinkedRoom);
			}
			else
			{
				// Set the new point
				if (Math.Abs(existingRoomLocation.Point.X - toLocation.U) > TOLERANCE || Math.Abs(existingRoomLocation.Point.Y - toLocation.V) > TOLERANCE)
				{
					// The point is rewritten only when X or Y is off by more than TOLERANCE, and Z
					// is set to the target level's elevation. The room is returned either way,
					// which is why the caller counts it as moved.
					existingRoomLocation.Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
				}
				addedRoom = existingRoom;
			}
			return addedRoom;
		}

		/// <summary>
		/// Takes the first non-null circuit in the target level's plan topology and places the
		/// unplaced room there. It then sets the room's point to the target location. Each failure
		/// shows an error dialog and returns null.
		/// </summary>
		private Room MoveUnplacedRoom(IRevitCommandData data, Room existingRoom, UV toLocation, Level addToLevel)
		{
			PlanCircuit exCircuit = null;
			// Plan topology is read from the current document for the target level, so only
			// circuits bounded on that level are candidates.
			PlanTopology exPlanTopology = data.Document.get_PlanTopology(addToLevel);
			foreach (PlanCircuit tempCircuit in exPlanTopology.Circuits)
			{
				if (tempCircuit != null)
				{
					exCircuit = tempCircuit;
					break;
				}
			}

			if (exCircuit == null)
			{
				// A level with no circuits has no bounding objects to place a room in, so the room
				// stays unplaced.
				TaskDialog.Show(Language.GetLang("LANG_ERROR"), String.Format(Language.GetLang("LANG_UNABLE_TO_PLACE_ROOM_X_IN_LEVEL_X_NO_BOUNDING_OBJECTS"), existingRoom.Name, addToLevel.Name));
				return null;
			}

			// Create the room
			Room addedRoom = data.Document.Create.NewRoom(existingRoom, exCircuit);
			if (addedRoom == null)
			{
				TaskDialog.Show(Language.GetLang("LANG_ERROR"), String.Format(Language.GetLang("LANG_UNABLE_TO_PLACE_ROOM_X_IN_LEVEL_X"), existingRoom.Name, addToLevel.Name));
				return null;
			}

			// Set the location of the Room
			var addedRoomLocation = addedRoom.Location as LocationPoint;
			if (addedRoomLocation == null)
			{
				TaskDialog.Show(Language.GetLang("LANG_ERROR"), String.Format(Language.GetLang("LANG_LOCATION_OF_NEW_ROOM_X_IS_NULL"), addedRoom.Name));
				return null;
			}

			// Z is taken from the target level's elevation, as in MoveRoom, so the point lies on
			// the level the room was placed on.
			XYZ xyz = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
			addedRoomLocation.Point = xyz;

			return addedRoom;
		}

		/// <summary>
		/// Asks whether to move a room whose host level differs from the matched level, unless an
		/// earlier answer was remembered. Only the first command link leads to a move. Skipping or
		/// closing returns null. For example, ticking the box and choosing skip skips every later
		/// room on a different level without asking.
		/// </summary>
		private Room MoveRoomToDifferentLevel(IRevitCommandData data, Room existingRoom, Level existingLevel, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
		{
			// Ask user, remember answer
			TaskDialogResult moveRoomAnswer;
			if (rememberDifferentLevelsAnswer == TaskDialogResult.None)
			{
                TaskDialog moveRoomToNewLevel = new TaskDialog(Language.GetLang("LANG_MOVE_ROOM_TO_NEW_LEVEL"));
                moveRoomToNewLevel.MainInstruction = Language.GetLang("LANG_ROOM_AT_DIFFERENT_LEVEL_UNPLACE_AND_ADD_AT_CORRECT_LEVEL");
                moveRoomToNewLevel.MainContent = String.Format(Language.GetLang("LANG_ROOM_X_IS_AT_LEVEL_X_IN_CURRENT_MODEL_IN_THE_LINKED_MODEL_IT_IS_AT_LEVEL_X"), existingRoom.Name, existingLevel.Name, levelInLinkedRoom.Name);
                moveRoomToNewLevel.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_MOVE_ROOM_TO_THE_CORRECT_LEVEL"));
                moveRoomToNewLevel.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_SKIP_THIS_ROOM"));
                moveRoomToNewLevel.CommonButtons = TaskDialogCommonButtons.None;
                moveRoomToNewLevel.VerificationText = Language.GetLang("LANG_DO_THE_SAME_FOR_THE_OTHER_ROOMS_AT_DIFFERENT_LEVELS");
				moveRoomAnswer = moveRoomToNewLevel.Show();

				if (moveRoomToNewLevel.WasVerificationChecked())
				{
					rememberDifferentLevelsAnswer = moveRoomAnswer;
				}
			}
			else
			{
				moveRoomAnswer = rememberDifferentLevelsAnswer;
			}

			// Actions
			if (moveRoomAnswer == TaskDialogResult.CommandLink1)
			{
				// First unplace the room and then try to set the new point
				existingRoom.Unplace();
				// The room is unplaced first so that MoveUnplacedRoom can place it again in a
				// circuit on the target level.
				return MoveUnplacedRoom(data, existingRoom, toLocation, addToLevel);
			}

			return null;
		}

		/// <summary>
		/// Deletes the room and creates a new one on the given level at the given point. The result
		/// is a new element with a new id and without the deleted room's values. A creation failure
		/// is wrapped in a GaltenixException after the delete has already happened inside the open
		/// transaction.
		/// </summary>
		private Room MoveRoomWorkaround(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation)
		{
			var deletedIds = data.Document.Delete(existingRoom.Id);

			// Another workaround, it seems we cannot move rooms...
			// Deleting and recreate it!
			Room recreatedRoom;
			try
			{
				recreatedRoom = data.Document.Create.NewRoom(addToLevel, toLocation);
			}
			catch (Exception ex)
			{
				throw new GaltenixException("Unable to move the room within the level by deleting and recreating it again.", ex);
			}

			return recreatedRoom;
		}

		/// <summary>
		/// Deletes each id in turn. A room counts as deleted when Delete returns a non-empty set of
		/// removed ids.
		/// </summary>
		private int DeleteRoomsFromModel(IRevitCommandData data, IEnumerable<ElementId> rooms)
		{
			int roomsDeleted = 0;
			foreach (var room in rooms)
			{
				var deletedIds = data.Document.Delete(room);
				if (deletedIds != null && deletedIds.Count > 0)
				{
					roomsDeleted++;
				}
			}
			return roomsDeleted;
		}
	}
}
