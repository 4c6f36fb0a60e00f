/*
 * Brings the MEP spaces in the current Revit document in line with room-like sources read from
 * linked models, matching the two by a key attribute value. CreateSpaces drives the work: a dialog
 * supplies the links and two attribute configurations, and one transaction covers every change.
 * Inside it, shared parameters are ensured, each link instance is walked, and a space is created,
 * deleted and recreated at a new XY spot, or kept for each placed source. Parameters are then
 * copied through UpdateSpaceParams and SyncAttributesFromRoomToSpace, and after a prompt spaces
 * whose key no longer appears can be deleted. The two warning flags are instance state, so a
 * suppressed warning stays suppressed for later calls on the same object.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Updater;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
    using DbFilter = Infrastructure.ORM.DbFilter;
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// Holds one source kind's providers and its display name, which is inserted into the
    /// transaction name and into every dialog text so the same logic can serve different kinds of
    /// source.
    /// </summary>
    public class CreateSpacesCommon
    {
        /// <summary>
        /// Used both for level matching in DocumentLevelHelper and for the XY comparison that
        /// decides whether an existing space must move, in Revit internal length units.
        /// </summary>
        private const double TOLERANCE = 0.001f;
        /// <summary>
        /// Turns a linked document into a map from key value to a lazy factory of space sources.
        /// </summary>
        private readonly ISpaceSourcesProvider spaceSourcesProvider;
        /// <summary>
        /// Reads the spaces already in the current document and groups their element ids by key
        /// value.
        /// </summary>
        private readonly RoomKeys existingSpacesProvider;
        private readonly ILinkedModelsDialogProvider settingsDialog;
        private readonly string sourceName;

        /// <summary>
        /// Cleared when the user ticks the verification box on the duplicate-existing warning, so
        /// later duplicates are skipped silently.
        /// </summary>
        private bool warnDuplicateExistingRooms = true;
        /// <summary>
        /// Cleared the same way by WarnUserAboutIgnoredDuplicatesFromDifferentLinks, silencing
        /// warnings about keys repeated across links or link instances.
        /// </summary>
        private bool warnDuplicateProcessed = true;

        /// <summary>
        /// Only stores its arguments; all work starts in CreateSpaces.
        /// </summary>
        public CreateSpacesCommon(ISpaceSourcesProvider spaceSourcesProvider, RoomKeys existingSpacesProvider, ILinkedModelsDialogProvider settingsDialog, string sourceName)
        {
            this.spaceSourcesProvider = spaceSourcesProvider;
            this.existingSpacesProvider = existingSpacesProvider;
            this.settingsDialog = settingsDialog;
            this.sourceName = sourceName;
        }

        /// <summary>
        /// Returns Failed when a configuration is missing, a transaction can't start or a key
        /// attribute is read-only. It returns Succeeded with no changes when no link list comes
        /// back, and Cancelled when the commit does not succeed. Any exception rolls the
        /// transaction back and is rethrown.
        /// </summary>
        public Result CreateSpaces(IRevitCommandData data)
        {
            IAttributeConfigurationExtended roomAttributeConfiguration;
            IAttributeConfigurationExtended spaceAttributeConfiguration;
            bool matchValueForPresentation;

            // The dialog hands back the links to read, both configurations, and whether key values
            // are compared in their presentation form.
            IEnumerable<LinkedModelData> linkedDocuments = this.settingsDialog.SelectLinkedDocuments(data, out roomAttributeConfiguration, out spaceAttributeConfiguration, out matchValueForPresentation);
            // The configurations are checked before the link list, so a missing configuration
            // fails even when no links are returned.
            if (roomAttributeConfiguration == null) return Result.Failed;
            if (spaceAttributeConfiguration == null) return Result.Failed;
            if (linkedDocuments == null) return Result.Succeeded;

            // Level information is built before the transaction opens, because it only reads the
            // current document.
            var levelHelper = new DocumentLevelHelper(TOLERANCE);
            levelHelper.BuildLevelInfo(data);

            var transaction = new Transaction(data.Document);
            // Every change below, including shared parameter creation, runs in this single
            // transaction, so one rollback undoes the whole run.
            if (transaction.Start(string.Format(Language.GetLang("LANG_COPY_XS_TO_SPACES_FROM_LINKED_MODEL"), this.sourceName)) != TransactionStatus.Started)
            {
                TaskDialog.Show(Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
                return Result.Failed;
            }

            // Raised before any space is touched and lowered in the finally block, so the updater
            // can tell the plugin's own changes apart on every exit path.
            LinkRoomUpdater.PluginIsCreatingRooms = true;
            // Remembered so tracking is restarted in the finally block only if it was running
            // beforehand.
            bool trackChangesRunning = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
            if (trackChangesRunning)
            {
                GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
            }

            try
            {
                var matchingKeyDefinition = spaceAttributeConfiguration.KeyAttributeDefinition;

                // For every new configuration - check if all regular parameters are added.
                var attributeDefinitions = new[] { matchingKeyDefinition };
                // The space key parameter must exist on the space category before existing spaces
                // can be grouped by it.
                RevitUtilsExtensions.CreateInstanceSharedParameters(attributeDefinitions, RevitExternalSpaceAttributeManager.Create(data).Category, data.Document);

                var casingKeyDefinition = matchingKeyDefinition.ExternalAttributeDefinition;
                // A read-only key can't be written to new spaces, so the run stops here; the
                // rollback also undoes the parameter creation above.
                if (casingKeyDefinition.IsReadOnly)
                {
                    TaskDialog.Show(Language.GetLang("LANG_READ_ONLY_ATTRIBUTE"),
                        string.Format(Language.GetLang("LANG_THE_KEY_ATTRIBUTE_X_IN_CONFIGURATION_X_IS_A_READ_ONLY_ATTRIBUTE"), casingKeyDefinition.Label, spaceAttributeConfiguration.Name));
                    transaction.RollBack();
                    return Result.Failed;
                }

                // The room configuration's key is read from the linked sources, while the space
                // configuration's key is the one compared against the current model.
                var temporarilyKeyDefinition = roomAttributeConfiguration.KeyAttributeDefinition;

                RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { temporarilyKeyDefinition }, RevitExternalRoomAttributeManager.Create(data).Category, data.Document);

                var roomKeyDefinition = temporarilyKeyDefinition.ExternalAttributeDefinition;
                if (roomKeyDefinition.IsReadOnly)
                {
                    TaskDialog.Show(Language.GetLang("LANG_READ_ONLY_ATTRIBUTE"),
                        string.Format(Language.GetLang("LANG_THE_KEY_ATTRIBUTE_X_IN_CONFIGURATION_X_IS_A_READ_ONLY_ATTRIBUTE"), roomKeyDefinition.Label, roomAttributeConfiguration.Name));
                    transaction.RollBack();
                    return Result.Failed;
                }

                // Parameters are created for each writable attribute, or one without an external
                // definition, of both configurations, so later copies have a target.
                RevitUtilsExtensions.CreateInstanceSharedParameters(
                    roomAttributeConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || a.ExternalAttributeDefinition.IsReadOnly == false),
                    RevitExternalRoomAttributeManager.Create(data).Category, data.Document);
                RevitUtilsExtensions.CreateInstanceSharedParameters(
                    spaceAttributeConfiguration.Elements.Where(a => a.ExternalAttributeDefinition == null || a.ExternalAttributeDefinition.IsReadOnly == false),
                    RevitExternalSpaceAttributeManager.Create(data).Category, data.Document);

                // Built once before the loop, so spaces created during the loop never appear here;
                // only processedRooms sees them.
                Dictionary<string, List<ElementId>> existingRooms = this.existingSpacesProvider.GetDictionaryList<Space>(data.Document, casingKeyDefinition, matchValueForPresentation);

                // Stays null until a space first needs to move, so the user is asked at most once
                // per run.
                var roomDialogResult = (bool?)null;

                // Passed by reference to the provider, which adds the sources it drops because of
                // their key value.
                int countGaltenixSkippedWrongId = 0;
                int countGaltenixSkippedNotPlaced = 0;
                int countNewRooms = 0;
                int countMoved = 0;
                int countUpdated = 0;
                int countSkipped = 0;

                // Maps each key handled in this run to a space. Only its keys are consulted, to
                // detect repeats and to decide which spaces survive the deletion step.
                var processedRooms = new Dictionary<string, Space>();

                foreach (LinkedModelData modelData in linkedDocuments)
                {
                    // Each placement of a link has its own transform. A link placed twice yields
                    // the same keys twice, so the second placement's sources hit processedRooms
                    // and are skipped.
                    foreach (LinkedModelInstanceData location in modelData.Instances)
                    {
                        // Maps points from the link's coordinates into the current model.
                        var transform = location.LinkTransform;

                        // Get all space "sources" from the given document.
                        Dictionary<string, Func<ISpaceSource>> spaceSources = this.spaceSourcesProvider.GetSpaceSources(modelData.Document, roomKeyDefinition, ref countGaltenixSkippedWrongId, matchValueForPresentation);

                        // Sources are built lazily from the factory, and a null result is dropped
                        // without being counted in any total.
                        foreach (var spaceSourceFunc in spaceSources)
                        {
                            var spaceSource = spaceSourceFunc.Value();    // Create space source object from dictionary.
                            if (spaceSource == null)
                                continue;

                            // The dictionary key is the key value that existing spaces are matched
                            // against.
                            string galtenixRoomId = spaceSourceFunc.Key;
                            bool resaveAsProcessed = false;

                            // Check if placed or not.
                            if (spaceSource.Location is LocationPoint)
                            {
                                // The source's level is read from the linked document, not the
                                // current one.
                                Level curLevel = (Level)spaceSource.Document.GetElement(spaceSource.LevelId);
                                // A source whose level has no counterpart in the current model is
                                // counted as skipped and gets no space.
                                Level correspondingLevel = levelHelper.GetCorrespondingLevel(
                                    curLevel,
                                    string.Format(Language.GetLang("LANG_ROOM_X_PLACED_ON_LEVEL"), spaceSource.Name));

                                if (correspondingLevel == null)
                                {
                                    countSkipped++;
                                    continue;
                                }

                                // Stays null when the source has no upper limit, which later
                                // leaves the space's upper limit unchanged.
                                Level upperLimitLevel = null;

                                // An upper limit with the same level name as the base uses the
                                // corresponding base level.
                                if (spaceSource.UpperLimit != null &&
                                    spaceSource.UpperLimit.Name != curLevel.Name)
                                {
                                    // A differently named upper limit is resolved on its own. For
                                    // example, base Level 1 with upper limit Level 3 looks up
                                    // Level 3, and a miss skips the whole source.
                                    upperLimitLevel = levelHelper.GetCorrespondingLevel(
                                        spaceSource.UpperLimit,
                                        string.Format(Language.GetLang("LANG_UPPER_LIMIT_FOR_ROOM_X"), spaceSource.Name));

                                    if (upperLimitLevel == null)
                                    {
                                        countSkipped++;
                                        continue;
                                    }
                                }
                                else if (spaceSource.UpperLimit != null)
                                {
                                    // An upper limit named like the base level reuses the already
                                    // resolved base level instead of a second lookup.
                                    upperLimitLevel = correspondingLevel;
                                }

                                // Get XYZ point and transform to current model coordinates.
                                LocationPoint lcPoint = (spaceSource.Location as LocationPoint);
                                // The link transform moves the source point into host coordinates
                                // before any comparison with existing spaces.
                                XYZ lcPointTransformed = transform.OfPoint(lcPoint.Point);

                                // Only X and Y are kept; the height comes from the level the space
                                // is placed on.
                                UV location3d = new UV(lcPointTransformed.X, lcPointTransformed.Y);

                                // Variable for validating, if the space has been added to the model.
                                Space addedSpace = null;

                                // If it is present already, then move it.
                                if (existingRooms.ContainsKey(galtenixRoomId))
                                {
                                    // All spaces in the current model with this key value; only
                                    // the first one is loaded.
                                    var spaceIdsWithMatchingKeyValue = existingRooms[galtenixRoomId];
                                    // If the element is not a Space the key is left out of
                                    // processedRooms, so unless a later source adds it, its ids
                                    // reach the deletion list below.
                                    Space existingSpace = data.Document.GetElement(spaceIdsWithMatchingKeyValue[0]) as Space;

                                    if (existingSpace == null)
                                        continue;

                                    // Only a single match is moved or updated. With several
                                    // matches none is changed, and addedSpace stays null so the
                                    // source counts as skipped.
                                    if (spaceIdsWithMatchingKeyValue.Count == 1)
                                    {
                                        // Cast location of existing space, to point
                                        LocationPoint existingRoomLctPoint = existingSpace.Location as LocationPoint;
                                        // An unplaced existing space or a key already handled in
                                        // this run leaves addedSpace null, which later counts as
                                        // skipped.
                                        if (existingRoomLctPoint != null && !processedRooms.ContainsKey(galtenixRoomId))
                                        {
                                            // If the locations are not the same, then move the room.
                                            if (Math.Abs(existingRoomLctPoint.Point.X - location3d.U) > TOLERANCE || Math.Abs(existingRoomLctPoint.Point.Y - location3d.V) > TOLERANCE)
                                            {
                                                //// Print warning before first time moving spaces.
                                                roomDialogResult = roomDialogResult ?? this.ProceedWithMovingSpaces();

                                                // Example: existing space at (10.0, 5.0) and
                                                // transformed source at (10.0004, 5.002) gives a Y
                                                // difference of 0.002, above the tolerance, so a
                                                // move is offered. Answering No keeps the old space
                                                // and still updates its parameters below.
                                                if (roomDialogResult.Value)
                                                {
                                                    // Move room on XY axis.
                                                    addedSpace = this.MoveSpaceByDeleteAndCreate(data, existingSpace, correspondingLevel, location3d);
                                                }
                                            }

                                            // A moved space is a new element, so it is counted as
                                            // moved and then updated like a newly created one.
                                            if (addedSpace != null)
                                                countMoved++;
                                            else
                                                addedSpace = existingSpace; // If the space isn't moved, use the existing one to update the parameters.
                                        }
                                    }
                                    else
                                    {
                                        // Several spaces with one key are reported but left alone.
                                        // Because the key is still added to processedRooms below,
                                        // none of them is deleted later either.
                                        if (this.warnDuplicateExistingRooms)
                                        {
                                            var warnDuplicateExistingDialog = new TaskDialog(Language.GetLang("LANG_SKIPPING_DUPLICATE_ROOM_SPACES"));
                                            warnDuplicateExistingDialog.MainInstruction = Language.GetLang("LANG_X_XS_WITH_SAME_ID_X_AS_SPACES_IN_CURRENT_MODEL")
                                                .FormatWith(spaceIdsWithMatchingKeyValue.Count, galtenixRoomId, this.sourceName);
                                            warnDuplicateExistingDialog.MainContent = string.Format(Language.GetLang("LANG_X_SPACES_IN_THE_CURRENT_MODEL_HAS_THE_SAME_VALUE_IN_THEIR_ID_ATTRIBUTE"),
                                                spaceIdsWithMatchingKeyValue.Count, galtenixRoomId, casingKeyDefinition.Label, roomAttributeConfiguration.Name, spaceSource.Name, existingSpace.Name, this.sourceName);
                                            warnDuplicateExistingDialog.VerificationText = string.Format(Language.GetLang("LANG_DO_NOT_WARN_NEXT_X_WITH_DUPLICATE_ID"), this.sourceName);
                                            warnDuplicateExistingDialog.CommonButtons = TaskDialogCommonButtons.Ok;
                                            warnDuplicateExistingDialog.Show();
                                            // A ticked verification box turns this warning off for
                                            // the rest of this object's life.
                                            this.warnDuplicateExistingRooms = !warnDuplicateExistingDialog.WasVerificationChecked();
                                        }
                                    }

                                    // If it has been processed before, since there can only be one space with the same galtenixRoomId in the
                                    // in the same model, then we just ignore and resave the room as processed.
                                    if (processedRooms.ContainsKey(galtenixRoomId))
                                    {
                                        if (this.warnDuplicateProcessed)
                                        {
                                            this.WarnUserAboutIgnoredDuplicatesFromDifferentLinks(galtenixRoomId, casingKeyDefinition, roomAttributeConfiguration, spaceSource);
                                        }

                                        // Marks the source so no parameters are copied, keeping
                                        // the values written by the first link that supplied this
                                        // key.
                                        resaveAsProcessed = true;
                                    }
                                    else if (!processedRooms.ContainsKey(galtenixRoomId))
                                    {
                                        // Recording the key here keeps the matching spaces out of
                                        // the deletion list and lets later repeats of the key be
                                        // detected.
                                        processedRooms.Add(galtenixRoomId, existingSpace);
                                    }
                                }
                                else // Create a new space
                                {
                                    // A key that exists in several links is created only once.
                                    // Later duplicates find the first created space through
                                    // processedRooms only. existingRooms is filled once before the
                                    // loop, so these duplicates come back here and are skipped
                                    // without creating a further space.
                                    if (processedRooms.ContainsKey(galtenixRoomId))
                                    {
                                        // If it is present in the source model as well, then we are also here, but since we modify the existing model and want
                                        // to keep it unchanged, then we just ignore and resave room as processed.
                                        if (this.warnDuplicateProcessed)
                                        {
                                            this.WarnUserAboutIgnoredDuplicatesFromDifferentLinks(galtenixRoomId, casingKeyDefinition, roomAttributeConfiguration, spaceSource);
                                        }

                                        resaveAsProcessed = true;
                                    }
                                    else
                                    {
                                        // The space is created at the resolved level and the
                                        // transformed XY point.
                                        addedSpace = data.Document.Create.NewSpace(correspondingLevel, location3d);
                                        // A null result adds nothing to processedRooms, and the
                                        // source falls through to the skipped count.
                                        if (addedSpace != null)
                                        {
                                            // Only the first occurrence of a key counts as new.
                                            countNewRooms++;
                                            processedRooms.Add(galtenixRoomId, addedSpace);
                                        }
                                    }
                                }

                                // Update parameters
                                if (addedSpace != null && resaveAsProcessed == false)
                                {
                                    // Runs for new, moved and kept spaces alike. A newly created
                                    // space therefore counts both as new and as updated, so one
                                    // new space reports 1 added and 1 updated.
                                    this.UpdateSpaceParams(addedSpace, spaceSource, upperLimitLevel, spaceAttributeConfiguration, roomAttributeConfiguration);
                                    countUpdated++;
                                }
                                else
                                {
                                    // Collects duplicates, unplaced or unloadable existing spaces,
                                    // multi-match keys and spaces that could not be created.
                                    countSkipped++;
                                }
                            }
                            else
                            {
                                // Here it's not placed.
                                countGaltenixSkippedNotPlaced++;
                            }
                        }
                    }
                }

                // Find spaces that need deletion.
                var roomsToDelete = new List<ElementId>();

                // A key from the current model that no source claimed during the run marks every
                // space that carries it.
                foreach (var i in existingRooms)
                {
                    string galtenixRoomId = i.Key;

                    // If the room is no longer in any of the linked models
                    if (processedRooms.ContainsKey(galtenixRoomId) == false)
                    {
                        roomsToDelete.AddRange(i.Value);
                    }
                }

                int arrayDeletedCount = 0;

                // Nothing is deleted without confirmation. Any answer other than the first command
                // link, including closing the dialog, keeps the spaces.
                if (roomsToDelete.Count > 0)
                {
                    // Ask user for confirmation.
                    var alert = new TaskDialog(Language.GetLang("LANG_SUPERFLUOUS_SPACES_IN_CURRENT_MODEL"));
                    alert.MainContent = string.Format(Language.GetLang("LANG_THERE_ARE_CURRENTLY_SPACES_IN_THE_CURRENT_MODEL_THAT_DO_NOT_EXIST_IN_THE_MODELS"), roomsToDelete.Count);
                    alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.GetLang("LANG_DELETED_SUPERFLUOUS_SPACES"));
                    alert.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_IGNORE_SUPERFLUOUS_SAPCES"));
                    TaskDialogResult td_retVal = alert.Show();

                    if (td_retVal == TaskDialogResult.CommandLink1)
                    {
                        // Delete spaces.
                        arrayDeletedCount = this.DeleteSpacesFromModel(data, roomsToDelete);
                    }
                }

                // The summary is built only after a successful commit; each line appears only for
                // a nonzero count, and no dialog shows if all counts are zero.
                if (transaction.Commit() == TransactionStatus.Committed)
                {
                    StringBuilder sbOutcomeText = new StringBuilder();
                    if (countNewRooms > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_X_NEW_SPACES_ADDED"), countNewRooms);
                        sbOutcomeText.AppendLine();
                    }
                    if (countMoved > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_X_SPACES_DELETED_AND_RECREATED"), countMoved);
                        sbOutcomeText.AppendLine();
                    }
                    if (countUpdated > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_X_SPACES_UPDATED"), countUpdated);
                        sbOutcomeText.AppendLine();
                    }
                    if (countGaltenixSkippedWrongId > 0)
                    {
                        // The format receives the count, the key label, the room configuration
                        // name and the source name, in that order.
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_IN_THE_LINKED_MODEL_WERE_SKIPPED_BECAUSE_OF_THEIR_ID_ATTRIBUTES"),
                            countGaltenixSkippedWrongId,
                            casingKeyDefinition.Label,
                            roomAttributeConfiguration.Name,
                            this.sourceName
                        );
                        sbOutcomeText.AppendLine();
                    }
                    if (countGaltenixSkippedNotPlaced > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_UNPLACED_IN_THE_LINKED_MODEL_SKIPPED"), countGaltenixSkippedNotPlaced, this.sourceName);
                        sbOutcomeText.AppendLine();
                    }
                    if (countSkipped > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_VARIABLES_SKIPPED"), countSkipped, this.sourceName);
                        sbOutcomeText.AppendLine();
                    }
                    if (arrayDeletedCount > 0)
                    {
                        sbOutcomeText.AppendFormat(Language.GetLang("LANG_SUPERFLUOUS_SPACES_DELETED"), arrayDeletedCount);
                        sbOutcomeText.AppendLine();
                    }

                    if (sbOutcomeText.Length > 0)
                    {
                        TaskDialog.Show(Language.GetLang("LANG_SUCCESS"), sbOutcomeText.ToString());
                    }

                    return Result.Succeeded;
                }
                else
                {
                    TaskDialog.Show(Language.GetLang("LANG_ABORT"), Language.GetLang("LANG_TRANSACTION_ABORTED"));
                    // Cancelled, rather than Failed, reports that the commit did not complete.
                    return Result.Cancelled;
                }
            }
            catch (Exception)
            {
                // Undoes every space change and parameter creation made in this run before the
                // exception moves on.
                transaction.RollBack();
                throw;
            }
            finally
            {
                // Runs on every exit after the flag was raised, including the early read-only
                // returns inside the try block.
                LinkRoomUpdater.PluginIsCreatingRooms = false;
                if (trackChangesRunning)
                {
                    GaltenixRevitPlugin.Plugin.StartTrackingChanges();
                }
            }
        }

        /// <summary>
        /// Returns true only for Yes; closing the dialog counts as No.
        /// </summary>
        private bool ProceedWithMovingSpaces()
        {
            TaskDialog td = new TaskDialog(Language.GetLang("LANG_TRANSFER_EXISTING_SPACES")) { MainInstruction = string.Format(Language.GetLang("LANG_THERE_ARE_SPACES_MATCHING_LINKDED_MODEL"), this.sourceName), CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No };
            return td.Show() == TaskDialogResult.Yes;
        }

        /// <summary>
        /// Shows the warning for a key supplied by more than one link or link instance. Ticking the
        /// verification box clears the instance flag that guards both call sites.
        /// </summary>
        private void WarnUserAboutIgnoredDuplicatesFromDifferentLinks(string roomInLinkedModelId, IExternalAttributeDefinition keyAttrib, IAttributeConfigurationExtended roomAttributeConfiguration, ISpaceSource roomInLinkedModel)
        {
            TaskDialog warnDuplicateProcessed = new TaskDialog(string.Format(Language.GetLang("LANG_SKIPPING_DUPLICATE"), this.sourceName));
            warnDuplicateProcessed.MainInstruction = Language.GetLang("LANG_A_WITH_ID_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS_TITLE")
                    .FormatWith(roomInLinkedModelId, this.sourceName);
            warnDuplicateProcessed.MainContent = string.Format(
                Language.GetLang("LANG_A_WITH_ID_EXISTS_IN_MORE_THAN_ONE_OF_THE_LINKED_MODELS_INSTRUCTION"),
                    roomInLinkedModelId, keyAttrib.Label, roomAttributeConfiguration.Name, roomInLinkedModel.Name, this.sourceName);
            warnDuplicateProcessed.VerificationText = Language.GetLang("LANG_DO_NOT_WARN_NEXT_ROOM_WITH_DUPLICATE_ID");
            warnDuplicateProcessed.CommonButtons = TaskDialogCommonButtons.Ok;
            warnDuplicateProcessed.Show();
            this.warnDuplicateProcessed = !warnDuplicateProcessed.WasVerificationChecked();
        }

        /// <summary>
        /// Copies number, name, key, matched attributes, offsets and upper limit from the room to
        /// the space, in that order. The key is copied directly only when both configurations use
        /// the same external and Galtenix key definitions.
        /// </summary>
        private void UpdateSpaceParams(Space spaceToUpdate, ISpaceSource roomInLinkedModel, Level upperLimitLevel, IAttributeConfigurationExtended toConfig, IAttributeConfigurationExtended fromConfig)
        {
            // The number is assigned directly on the Space, while the name goes through the same
            // copy path as the other attributes.
            spaceToUpdate.Number = roomInLinkedModel.Number;

            // Wraps the built-in room name parameter so CopyPropertyValues can copy the name like
            // any configured attribute.
            RevitExternalAttributeDefinition nameAttributeDefinition = new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_NAME,
                BuiltInParameterGroup.PG_TEXT,
                false);

            roomInLinkedModel.CopyPropertyValues(spaceToUpdate, nameAttributeDefinition);

            // Both the external and the Galtenix key definitions must share their StringId for a
            // direct copy; a difference in either one takes the lookup path.
            if (fromConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId == toConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId
                && fromConfig.KeyAttributeDefinition.GaltenixAttributeDefinition.StringId == toConfig.KeyAttributeDefinition.GaltenixAttributeDefinition.StringId)
            {
                // Copy the key attribute, from area to space:
                roomInLinkedModel.CopyPropertyValues(spaceToUpdate, toConfig.KeyAttributeDefinition.ExternalAttributeDefinition);
            }
            else
            {
                // Read the value from galtenix, and store in in space
                var keyRequestFilter = new DbFilter(new DbFilterAttribute(fromConfig.GaltenixAttributeKeyDefinition, roomInLinkedModel.GetElementKeyValue(roomInLinkedModel.Document, fromConfig.ExternalAttributeKeyDefinition)));

                var attributesToBeSaved = ProjectBase.CurrentInstance.RoomBuilder.GetItemsDefaultAttributes(keyRequestFilter);
                // Only a single match is written; no match or several matches leave the space key
                // as it was.
                if (attributesToBeSaved != null && attributesToBeSaved.Count == 1)
                {
                    // The sync manager is built for the space configuration, so the key is written
                    // under the space's key definition.
                    var roomUpdater = new RevitSpatialElementSyncManager<Domain.Room>(toConfig);
                    var revitSpace = new RevitSpatialElement(spaceToUpdate);

                    // Write attribute from the room configuration to the spaces parameters.
                    // The "KeyValue" is copied, since the FromConfiguration uses the galtenix room_id, and the To configuration uses the GaltenixRoom_id.
                    roomUpdater.WriteKeyData(attributesToBeSaved[0], revitSpace);
                }
            }

            // Runs after the name and key so attribute pairs found by the matcher are applied
            // last.
            SyncAttributesFromRoomToSpace(roomInLinkedModel, spaceToUpdate, fromConfig, toConfig);

            // Saving some space properties:
            double bottomOffsetToSet = roomInLinkedModel.BaseOffset;
            double topOffSetToSet = roomInLinkedModel.LimitOffset;

            Parameter paramBottomOffset = spaceToUpdate.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET);
            Parameter paramTopOffset = spaceToUpdate.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);

            paramBottomOffset.Set(bottomOffsetToSet);
            paramTopOffset.Set(topOffSetToSet);

            // A null value means the room has no upper limit, and the space's current upper limit
            // is left unchanged.
            if (upperLimitLevel != null)
            {
                // Assigned after the offsets, so the upper limit offset set above applies relative
                // to this level.
                spaceToUpdate.UpperLimit = upperLimitLevel;
            }
        }

        /// <summary>
        /// Pairs attributes of the room configuration with those of the space configuration and
        /// copies each source value into its paired target parameter, even when the two definitions
        /// differ.
        /// </summary>
        private void SyncAttributesFromRoomToSpace(ISpaceSource roomInLinkedModel, Space spaceToUpdate, IAttributeConfigurationExtended roomConfig, IAttributeConfigurationExtended spaceConfig)
        {
            var matcher = new RoomAndSpaceAttributeConfigurationMatcher();
            // Each match links one room configuration element to one space configuration element.
            var matches = matcher.FindConfigurationMatches(roomConfig, spaceConfig);

            matches.ForEach(m =>
            {
                roomInLinkedModel.CopyPropertyValues(spaceToUpdate, m.SourceElement.ExternalAttributeDefinition, m.TargetElement.ExternalAttributeDefinition);
            });
        }

        /// <summary>
        /// Deletes first and then creates a new space at the level and point. The new element has a
        /// new id and none of the old values, which is why the caller updates its parameters next.
        /// A creation failure is wrapped, and the delete is undone only by the caller's rollback.
        /// </summary>
        private Space MoveSpaceByDeleteAndCreate(IRevitCommandData data, Space existingSpace, Level addToLevel, UV toLocation)
        {
            data.Document.Delete(existingSpace.Id);

            try
            {
                return data.Document.Create.NewSpace(addToLevel, toLocation);
            }
            catch (Exception ex)
            {
                throw new GaltenixException("Unable to move the space by deleting and recreating it again.", ex);
            }
        }

        /// <summary>
        /// Moves a space in place by assigning its location point, with the height taken from the
        /// level elevation. The cast throws if the space's location is not a LocationPoint.
        /// </summary>
        private Space MoveSpace(Space existingSpace, Level addToLevel, UV toLocation)
        {
            ((LocationPoint)existingSpace.Location).Point = new XYZ(toLocation.U, toLocation.V, addToLevel.Elevation);
            return existingSpace;
        }

        /// <summary>
        /// Deletes each id separately and counts the calls that reported at least one deleted
        /// element. For example, three ids that each delete something give 3, however many
        /// dependent elements went with them.
        /// </summary>
        private int DeleteSpacesFromModel(IRevitCommandData data, IEnumerable<ElementId> spaces)
        {
            int countDebug = 0;

            foreach (ElementId c in spaces)
            {
                // Delete spaces.
                var result = data.Document.Delete(c);
                if (result != null && result.Count > 0) // If element was deleted, increment.
                {
                    countDebug++;
                }
            }

            return countDebug;
        }
    }
}
