using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Infrastructure.Extensions;
using Languages;
using Torvoza.Galtenix.Classes;
using Room = Autodesk.Revit.DB.Architecture.Room;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Updater;
using IAttributeConfigurationElement = Integration.Concepts.IAttributeConfigurationElement;
using IAttributeConfigurationExtended = Integration.Concepts.IAttributeConfigurationExtended;
using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;


namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Language = Languages.Language;
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class CreateRoomsFromLinkedModelsCommand : GaltenixCommand
	{
		/// <summary>
		/// Tolerance handed to the level helper for matching levels, and also used as the largest X
		/// or Y drift of a room's location point before it is recreated.
		/// </summary>
		private const double levelTolerance = 0.001f;

		/// <summary>
		/// Cleared when the user ticks the verification box, so later duplicates in the same run
		/// are skipped without a dialog.
		/// </summary>
		private bool warnDuplicateExistingRooms = true;
		private bool warnDuplicateProcessed = true;

		/// <summary>
		/// Rooms are matched by the key attribute: a key already in this model is kept, moved or
		/// recreated, a new key creates a room, and a key already handled from an earlier link is
		/// skipped.
		/// </summary>
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			var attributeConfiguration = Plugin.GetCurrentRoomAttributeConfiguration(data);
			if (attributeConfiguration == null)
			{
				return Result.Failed;
			}

			bool useImportConfiguration;
			IAttributeConfigurationExtended importConfiguration = null;

			// Both configurations are passed by ref and may be replaced by the user's choice; a
			// null result means the user cancelled, which counts as success.
			var linkedDocs = LinkedModelsManager.SelectLinkedDocuments(data, ref attributeConfiguration, ref importConfiguration, out useImportConfiguration);

			if (linkedDocs == null)
			{
				return Result.Succeeded;
			}

			var roomKeys = new RoomKeys();
			var levelHelper = new DocumentLevelHelper(levelTolerance);

			// Create a temporary list of levels in the current model and in the linked models that are close
			levelHelper.BuildLevelInfo(data);

			// All creation, moving, updating and deleting happens inside this one transaction, so
			// a rollback undoes the whole import.
			var transaction = RevitUtils.InitializeTransaction(data.Document, null);
			if (transaction.Start(Language.GetLang("LANG_COPY_ROOMS_FROM_LINKED_MODEL")) != TransactionStatus.Started)
			{
				TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
				return Result.Failed;
			}

			// Stays set until the finally block, so the updater can tell rooms made by this
			// command from user edits.
			LinkRoomUpdater.PluginIsCreatingRooms = true;

			// Need to stop tracking changes as it is too heavy
			// to monitor both programs changes within the same process.
			var running = Plugin.TrackChangesRunning;
			if (running)
			{
				Plugin.StopTrackChanges(true);
			}

			try
			{
				var keyAttributeDefinition = attributeConfiguration.KeyAttributeDefinition;
				// We create the attribute definition for the key attribute in the link before checking if they already
				// exist, because the user will be prompted to create any missing attribute
				RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { keyAttributeDefinition }, RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

				// Only try to create them if they are not read only. It is an error otherwise, and no change will be permitted to the Revit document.
				var secondaryKeyAttribute = keyAttributeDefinition.ExternalAttributeDefinition;

				// A read-only key could not be written to the rooms, so the transaction is rolled
				// back before any room is changed.
				if (secondaryKeyAttribute.IsReadOnly)
				{
					TaskDialog.Show(
						Language.GetLang("LANG_READ_ONLY_ATTRIBUTE"),
						string.Format(
							Language.GetLang("LANG_THE_KEY_ATTRIBUTE_X_IN_CONFIGURATION_X_IS_A_READ_ONLY_ATTRIBUTE"),
							secondaryKeyAttribute.Label,
							attributeConfiguration.Name));
					transaction.RollBack();
					return Result.Failed;
				}

				RevitUtilsExtensions.CreateInstanceSharedParameters(attributeConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || !a.ExternalAttributeDefinition.IsReadOnly), RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

				// Like the filter above, elements without an external attribute definition are
				// left out here.
				var allAttributes = attributeConfiguration.Elements.Select(e => e.ExternalAttributeDefinition).Where(a => a != null && !a.IsReadOnly).ToList();

				// Get a collection of the rooms in this model
				var roomIdsInCurrentModel = roomKeys.GetDictionaryList<Room>(data.Document, secondaryKeyAttribute, useImportConfiguration);

				int rejectedKeyCount = 0;

				var numCreated = 0;
				var numUnplacedFound = 0;
				var numCopied = 0;
				var numMoved = 0;
				var numUpdated = 0;
				var numSkipped = 0;

				// Filled with keys from both the create path and the match path, so a key seen in
				// a second link or instance is skipped, and keys never added here are later
				// offered for deletion.
				var keyIdsCreated = new Dictionary<string, Room>(); // <room ID, room> to check for ignored rooms

				// Get a collection of the rooms in the linked doc
				foreach (var linkedRoomsInDoc in linkedDocs)
				{
					foreach (var instance in linkedRoomsInDoc.Instances)
					{
						var transformation = instance.LinkTransform;

						// Rooms whose key fails the uniqueness check are only counted in
						// rejectedKeyCount and never reach this loop.
						foreach (var linkedKeyRooms in roomKeys.GetUniqueDictionary<Room>(linkedRoomsInDoc.Document, secondaryKeyAttribute, ref rejectedKeyCount, useImportConfiguration))
						{
							var roomInLinkedModel = linkedRoomsInDoc.Document.GetElement(linkedKeyRooms.Value) as Room;
							if (roomInLinkedModel == null)
							{
								continue;
							}

							var keyValue = linkedKeyRooms.Key;

							var ignoreRoom = false;

							// Copy room, if the room is placed in the linked model
							if (roomInLinkedModel.Location is LocationPoint)
							{
								var linkedLevel = (Level)roomInLinkedModel.Document.GetElement(roomInLinkedModel.LevelId);
								Level correspondingLevel = levelHelper.GetCorrespondingLevel(linkedLevel, string.Format(Language.GetLang("LANG_ROOM_X_PLACED_ON_LEVEL"), roomInLinkedModel.Name));
								if (correspondingLevel == null)
								{
									// If no corresponding level was found for importing the room, skip to next room in the linked model.
									numSkipped++;
									continue;
								}

								Level correspondingUpperLimit = null;
								// An upper limit equal to the room's own level reuses the
								// corresponding base level, without a second level lookup.
								var isUpperLimitSet = roomInLinkedModel.UpperLimit != null && roomInLinkedModel.UpperLimit.Name != linkedLevel.Name;
								if (isUpperLimitSet)
								{
									correspondingUpperLimit = levelHelper.GetCorrespondingLevel(roomInLinkedModel.UpperLimit, string.Format(Language.GetLang("LANG_UPPER_LIMIT_FOR_ROOM_X"), roomInLinkedModel.Name));
									if (correspondingUpperLimit == null)
									{
										// If no corresponding level can be found for the upper limit set with another level,
										// skip to the next room in the linked model
										numSkipped++;
										continue;
									}
								}
								else if (roomInLinkedModel.UpperLimit != null)
								{
									correspondingUpperLimit = correspondingLevel;
								}

								var locationPoint = roomInLinkedModel.Location as LocationPoint;
								// The link transform maps the linked room's point into this
								// model's coordinates; only X and Y are kept, since the level
								// gives the height.
								var tranformedPoint = transformation.OfPoint(locationPoint.Point);
								var toLocation = new UV(tranformedPoint.X, tranformedPoint.Y);

								Room newRoom = null;
								if (roomIdsInCurrentModel.ContainsKey(keyValue))
								{
									// Room already exists in the current model. Need to move the room.
									var u = roomIdsInCurrentModel[keyValue];
									// Only the first id is used; with duplicates the room is
									// neither moved nor updated, because newRoom stays null.
									var existingRoom = data.Document.GetElement(u[0]) as Room;
									if (existingRoom == null)
									{
										continue;
									}

									if (u.Count == 1 && !keyIdsCreated.ContainsKey(keyValue))
									{

										// If no duplicates found
										newRoom = MoveRoom(data, existingRoom, correspondingLevel, toLocation, linkedLevel);
										if (newRoom != null)
										{
											// New instance of the room was created
											numMoved++;
										}
										else
										{
											// Attributes will be updated for the existing room.
											newRoom = existingRoom;
										}
									}
									else if (u.Count > 1 && warnDuplicateExistingRooms)
									{
										var dialog = new TaskDialog(Language.GetLang("LANG_SKIPPING_DUPLICATE_ROOM"))
										{
											MainInstruction = Language.GetLang("LANG_X_ROOMS_WITH_SAME_ID_X_IN_CURRENT_MODEL").FormatWith(u.Count, keyValue),
											MainContent = string.Format(
												Language.GetLang("LANG_X_ROOMS_IN_THE_CURRENT_MODEL_HAS_THE_SAME_VALUE_X_IN_THEIR_ID_ATTRIBUTE"),
												u.Count, keyValue,
												secondaryKeyAttribute.Label, attributeConfiguration.Name, 
												roomInLinkedModel.Name, existingRoom.Name),
											VerificationText = Language.GetLang("LANG_DO_NOT_WARN_NEXT_ROOM_WITH_DUPLICATE_ID"),
											CommonButtons = TaskDialogCommonButtons.Ok
										};
										dialog.Show();
										warnDuplicateExistingRooms = !dialog.WasVerificationChecked();
									}

									// A key already handled from an earlier link or instance is
									// not moved above and is marked as ignored here.
									if (keyIdsCreated.ContainsKey(keyValue))
									{

										// If a room in a previous link has already been handled with this ID,
										// then don't update it again.
										if (warnDuplicateProcessed)
										{
											WarnUserAboutIgnoredDuplicatesFromDifferentLinks(keyValue, secondaryKeyAttribute, attributeConfiguration, roomInLinkedModel);
										}
										ignoreRoom = true;
									}
									else if (!keyIdsCreated.ContainsKey(keyValue))
									{
										// If no other link has created this room, keep track of it
										keyIdsCreated.Add(keyValue, existingRoom);
									}
								}
								else
								{
									// Room does not exist in the current model, we need to copy data from the linked model
									newRoom = data.Document.Create.NewRoom(correspondingLevel, toLocation);
									if (newRoom != null)
									{
										if (keyIdsCreated.ContainsKey(keyValue))
										{
											// If a room in a previous link has already been created with this ID,
											// remove the room that was just created again
											data.Document.Delete(newRoom.Id);
											if (warnDuplicateProcessed)
											{
												WarnUserAboutIgnoredDuplicatesFromDifferentLinks(keyValue, secondaryKeyAttribute, attributeConfiguration, roomInLinkedModel);
											}
											ignoreRoom = true;
										}
										else if (!keyIdsCreated.ContainsKey(keyValue))
										{
											// Note that a room with this key is created
											numCreated++;
											keyIdsCreated.Add(keyValue, newRoom);
										}
									}
								}

								// A null room or an ignored duplicate counts as skipped, so each
								// placed linked room adds exactly one to numUpdated or numSkipped.
								if (newRoom != null && !ignoreRoom)
								{
									UpdateRoomParams(newRoom, roomInLinkedModel, correspondingUpperLimit, allAttributes);
									numUpdated++;
								}
								else
								{
									numSkipped++;
								}
							}
							else
							{
								numUnplacedFound++;
							}
						}
					}
				}

				// Find existing rooms in the model with IDs that does not exist in the linked models
				var roomIdsNotFoundInLinkedModel = new List<ElementId>();
				// Rooms recreated by MoveRoom get new ids, but their keys are in keyIdsCreated, so
				// the stale ids in this dictionary are never offered for deletion.
				foreach (var roomKey in roomIdsInCurrentModel)
				{
					var firstKeyInList = roomKey.Key;
					if (!keyIdsCreated.ContainsKey(firstKeyInList))
					{
						roomIdsNotFoundInLinkedModel.AddRange(roomKey.Value);
					}
				}

				var numDeleted = 0;
				if (roomIdsNotFoundInLinkedModel.Count > 0)
				{
					var dialog = new TaskDialog(Language.GetLang("LANG_SUPERFLUOUS_ROOMS_IN_CURRENT_MODEL"))
					{
						MainContent = string.Format(Language.GetLang("LANG_THERE_ARE_CURRENTLY_X_ROOMS_IN_THE_CURRENT_MODEL_THAT_DO_NOT_EXIST_IN_THE_LINKED_MODELS"), roomIdsNotFoundInLinkedModel.Count)
					};
					dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_DELETE_SUPERFLUOUS_ROOMS"));
					dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_IGNORE_SUPERFLUOUS_ROOMS"));
					var result = dialog.Show();

					if (result == TaskDialogResult.CommandLink1)
					{
						numDeleted = DeleteRoomsFromModel(data, roomIdsNotFoundInLinkedModel);
					}
				}

				// The summary is shown only after a successful commit, so the counts always match
				// what was saved.
				if (transaction.Commit() != TransactionStatus.Committed)
				{
					TaskDialog.Show(Language.GetLang("LANG_ABORT"), Language.GetLang("LANG_TRANSACTION_ABORTED"));
					return Result.Cancelled;
				}

				// Show a message box about the result
				var sb = new StringBuilder();
				if (numCreated > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_NEW_ROOMS_ADDED"), numCreated);
					sb.AppendLine();
				}

				if (numMoved > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_ROOMS_DELETED_AND_RECREATED"), numMoved);
					sb.AppendLine();
				}

				if (numUpdated > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_ROOMS_UPDATED"), numUpdated);
					sb.AppendLine();
				}

				if (rejectedKeyCount > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_ROOMS_IN_THE_LINKED_MODELS_WERE_SKIPPED"), rejectedKeyCount, secondaryKeyAttribute.Label, attributeConfiguration.Name);
					sb.AppendLine();
				}

				if (numUnplacedFound > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_UNPLACED_ROOMS_IN_THE_LINKED_MODEL_SKIPPED"), numUnplacedFound);
					sb.AppendLine();
				}

				if (numSkipped > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_ROOMS_SKIPPED"), numSkipped);
					sb.AppendLine();
				}

				if (numDeleted > 0)
				{
					sb.AppendFormat(Language.GetLang("LANG_X_SUPERFLUOUS_ROOMS_DELETED"), numDeleted);
					sb.AppendLine();
				}

				if (sb.Length > 0)
				{
					TaskDialog.Show(Language.GetLang("LANG_SUCCESS"), sb.ToString());
				}

				return Result.Succeeded;
			}
			catch (Exception)
			{
				// Rolling back here also undoes the rooms deleted and recreated by the move
				// workaround.
				transaction.RollBack();
				throw;
			}
			finally
			{
				// Runs on every exit, including the early returns, so the flag and change tracking
				// are always restored.
				LinkRoomUpdater.PluginIsCreatingRooms = false;
				// Restart tracking changes if this plugin is running
				if (running)
				{
					Plugin.StartTrackingChanges();
				}
			}
		}

		private void WarnUserAboutIgnoredDuplicatesFromDifferentLinks(string roomInLinkedModelId, IExternalAttributeDefinition keyAttrib, IAttributeConfigurationExtended roomAttributeConfiguration, Room roomInLinkedModel)
		{
			var dialog = new TaskDialog(Language.GetLang("LANG_SKIPPING_DUPLICATE_ROOM"))
			{
				MainInstruction = Language.GetLang("LANG_A_ROOM_WITH_ID_X_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS").FormatWith(roomInLinkedModelId),
				MainContent = string.Format(
					Language.GetLang("LANG_A_ROOM_WITH_ID_X_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS_O"),
					roomInLinkedModelId, keyAttrib.Label, roomAttributeConfiguration.Name,
					roomInLinkedModel.Name),
				VerificationText = Language.GetLang("LANG_DO_NOT_WARN_NEXT_ROOM_WITH_DUPLICATE_ID"),
				CommonButtons = TaskDialogCommonButtons.Ok
			};
			dialog.Show();
			warnDuplicateProcessed = !dialog.WasVerificationChecked();
		}

		private void UpdateRoomParams(Room roomToUpdate, Room roomInLinkedModel, Level upperLimitLevel, IEnumerable<IExternalAttributeDefinition> allAttributes)
		{
			roomToUpdate.Number = roomInLinkedModel.Number;

			// The base offset is copied before the attribute loop, then set again from BaseOffset
			// below, so the linked value wins over anything the loop copied.
			var baseOffsetAttr = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LOWER_OFFSET, BuiltInParameterGroup.PG_CONSTRAINTS);
			RevitUtils.CopyPropertyValues(roomInLinkedModel, roomToUpdate, baseOffsetAttr);

			var allAttributesCastToRevitAttributes = allAttributes.OfType<RevitExternalAttributeDefinition>();
			// Only attributes that the linked room actually has are copied; the others keep the
			// value already on the target room.
			allAttributesCastToRevitAttributes.Where(a => a.GetParameterFrom(roomInLinkedModel) != null).ForEach(a => RevitUtils.CopyPropertyValues(roomInLinkedModel, roomToUpdate, a));

			var linkBaseOffset = roomInLinkedModel.BaseOffset;
			var linkTopOffset = roomInLinkedModel.LimitOffset;
			var roomBaseOffset = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
			var roomTopOffset = roomToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);
			roomBaseOffset.Set(linkBaseOffset);
			roomTopOffset.Set(linkTopOffset);

			if (upperLimitLevel != null)
			{
				roomToUpdate.UpperLimit = upperLimitLevel;
			}
		}

		/// <summary>
		/// Returns a new room only when it had to be recreated (unplaced, on a different level, or
		/// moved by more than the tolerance); otherwise it returns null.
		/// </summary>
		private Room MoveRoom(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
		{
			Room newRoom = null;
			var existingLevel = (Level)existingRoom.Document.GetElement(existingRoom.LevelId);
			var mLocation = existingRoom.Location as LocationPoint;
			// If the existing room has been unplaced in the current model,
			// we cannot move it.
			// We will try to move it by deleting it and creating a new room in
			// the same location.
			// Revit does not allow a non-placed room to be placed in the model again


			if (mLocation == null)
			{
				newRoom = MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation);
			}
			else if (existingLevel != null && existingLevel.UniqueId != addToLevel.UniqueId)
			{
				newRoom = MoveRoomToDifferentLevel(data, existingRoom, existingLevel, addToLevel, toLocation, levelInLinkedRoom);
			}
			else if (Math.Abs(mLocation.Point.X - toLocation.U) > levelTolerance
				  || Math.Abs(mLocation.Point.Y - toLocation.V) > levelTolerance)
			{
				newRoom = MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation);
			}

			return newRoom;
		}

		/// <summary>
		/// A circuit counts as valid only if Revit can find a point inside it; GetPointInside
		/// throws for circuits that are not closed.
		/// </summary>
		private bool IsValidCircuit(PlanCircuit circuit)
		{
			if (circuit == null)
			{
				return false;
			}
			try
			{
				circuit.GetPointInside();
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shared by all rooms in this run: once the user ticks the box, the same answer is used
		/// for later rooms without asking again.
		/// </summary>
		private TaskDialogResult rememberDifferentLevelsAnswer = TaskDialogResult.None;
		private Room MoveRoomToDifferentLevel(IRevitCommandData data, Room existingRoom, Level existingLevel, Level addToLevel, UV toLocation, Level levelInLinkedRoom)
		{
			TaskDialogResult dialogResult;
			if (rememberDifferentLevelsAnswer == TaskDialogResult.None)
			{
				var dialog = new TaskDialog(Language.GetLang("LANG_MOVE_ROOM_TO_NEW_LEVEL"))
				{
					MainInstruction = Language.GetLang("LANG_ROOM_AT_DIFFERENT_LEVEL_UNPLACE_AND_ADD_AT_CORRECT_LEVEL"),
					MainContent = string.Format(Language.GetLang("LANG_ROOM_X_IS_AT_LEVEL_X_IN_CURRENT_MODEL_IN_THE_LINKED_MODEL_IT_IS_AT_LEVEL_X"), existingRoom.Name, existingLevel.Name, levelInLinkedRoom.Name),
					CommonButtons = TaskDialogCommonButtons.None,
					VerificationText = Language.GetLang("LANG_DO_THE_SAME_FOR_THE_OTHER_ROOMS_AT_DIFFERENT_LEVELS")
				};
				dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_MOVE_ROOM_TO_THE_CORRECT_LEVEL"));
				dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_SKIP_THIS_ROOM"));
				dialogResult = dialog.Show();
				if (dialog.WasVerificationChecked())
				{
					rememberDifferentLevelsAnswer = dialogResult;
				}
			}
			else
			{
				dialogResult = rememberDifferentLevelsAnswer;
			}
			// Move room
			if (dialogResult == TaskDialogResult.CommandLink1)
			{
				return MoveRoomWorkaround(data, existingRoom, addToLevel, toLocation);
			}

			// Ignore for now. Can be supported by copying the room to
			// a new level on the same position
			return null;
		}

		private Room MoveRoomWorkaround(IRevitCommandData data, Room existingRoom, Level addToLevel, UV toLocation)
		{
			Room newRoom;
			// The old room is deleted before the new one is created, so a failed create leaves the
			// room deleted until the caller rolls back the transaction.
			var delRoomResult = data.Document.Delete(existingRoom.Id);

			try
			{
				// Try to create the room
				newRoom = data.Document.Create.NewRoom(addToLevel, toLocation);
			}
			catch (Exception ex)
			{
				// If it fails, we are not able to change the data model.
				throw new Frontend.Infrastructure.GaltenixException("Unable to move the room within the level by deleting and recreating it again.", ex);
			}
			return newRoom;
		}

		private int DeleteRoomsFromModel(IRevitCommandData data, IEnumerable<ElementId> rooms)
		{
			var numDeleted = 0;
			foreach (var existingRoom in rooms)
			{
				var delRoomResult = data.Document.Delete(existingRoom);
				// Delete returns the ids of all elements removed with the room, so each room
				// counts once however many dependent elements it takes with it.
				if (delRoomResult != null && delRoomResult.Count > 0)
				{
					numDeleted += 1;
				}
			}
			return numDeleted;
		}
	}
}
