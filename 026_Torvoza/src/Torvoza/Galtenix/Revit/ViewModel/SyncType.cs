/*
 * Synchronises Revit spatial elements (rooms or spaces) with galteNix items, and can also export
 * room views as images and upload them. The generic base class leaves fetching, shared-parameter
 * creation, the sync manager and element creation to subclasses. It matches galteNix items against
 * Revit elements, then makes all updates, creations, clears and deletions inside one Revit
 * transaction. When pictures are requested, it creates or reuses plan views per room before
 * committing. After a successful commit it exports those views as PNG files in a second
 * transaction, uploads them per room and position, and deletes the temporary views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Classes;
using AbstractRoom = Domain.AbstractRoom;
using DbFilter = Infrastructure.ORM.DbFilter;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using Torvoza.Galtenix.Revit.Views;
using Domain;
using Domain.Services;
using Domain.Services.Images;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Desktop.Common.Images.Services;
using Desktop.Common.Registry;
using File = System.IO.File;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using View = Autodesk.Revit.DB.View;
    /// <summary>
    /// Base for one kind of sync between a galteNix item type and a Revit spatial element. TDbItem
    /// must be a DbParametricItem that also supports permission checks, and is the item type the
    /// subclass fetches.
    /// </summary>
    public abstract class SyncType<TDbItem> : ISyncType where TDbItem : DbParametricItem, IPermissionCheck
    {
        protected bool isInitialized;
        protected IExternalAttributeManager externalAttributeManager;

        public string GaltenixObjectLabel { get; protected set; }

        public string RevitObjectLabel { get; protected set; }
        /// <summary>
        /// Joins both labels with a two-way arrow, e.g. "Room" and "Rooms" give "Room &lt;-&gt;
        /// Rooms".
        /// </summary>
        public string SyncLabel
        {
            get { return @"{0} <-> {1}".FormatWith(GaltenixObjectLabel, RevitObjectLabel); }
        }

        public string SyncTypeLabel
        {
            // Returns the runtime subclass name, so each concrete sync type reports its own name
            // rather than the generic base name.
            get { return GetType().Name; }
        }

        public Registry.Key RegistryFilterFieldKey { get; protected set; }

        public Registry.Key RegistryFilterValueKey { get; protected set; }

        public abstract List<IAttributeDescriptor> SearchAttributes { get; }

        public abstract AttributeConfiguration.ShowConfigOptions AttributeSelectionOptions { get; }

        public abstract IEnumerable<SpatialElement> GetRevitObjects(RevitObjectFilterType selectionType, IRevitCommandData data, Selection selection, bool onlyPrimaryDesignOption);

        public abstract IEnumerable<TDbItem> GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationExtended selectedAttributeConfiguration, DbFilter filter);
        /// <summary>
        /// Explicit interface member that forwards to the typed abstract overload. The TDbItem
        /// sequence is returned as IParametricItem items through IEnumerable covariance, which
        /// works because TDbItem is constrained to a class.
        /// </summary>
        IEnumerable<IParametricItem> ISyncType.GetdPrisatraObjects(bool allAttributes, IAttributeConfigurationPersisted selectedAttributeConfiguration, DbFilter filter)
        {
            return GetdPrisatraObjects(allAttributes, selectedAttributeConfiguration, filter);
        }

        /// <summary>
        /// Matches without altering anything. It fetches galteNix items with allAttributes false,
        /// wraps each Revit element in a RevitSpatialElement and runs the Matcher. The last
        /// argument is true only when this instance is a RoomLevelSyncType.
        /// </summary>
        public SyncMatchResult<RevitSpatialElement, IParametricItem> SyncMatch(IAttributeConfigurationExtended attributeConfig, DbFilter galtenixFilter, IEnumerable<SpatialElement> revitobjects, IRevitCommandData data)
        {
            var galtenixObjects = GetdPrisatraObjects(false, attributeConfig, galtenixFilter);
            var matcher = new Matcher<RevitSpatialElement, IParametricItem>(attributeConfig);
            return matcher.Match(galtenixObjects, revitobjects.Select(x => new RevitSpatialElement(x)), this is RoomLevelSyncType);
        }

        /// <summary>
        /// Synchronize the Revit room information and the galteNix room
        /// </summary>
        /// <param name="config">Options for syncing, credentials and the link to the UI.</param>
        /// <param name="data">external command data from Revit</param>
        /// <param name="imageServiceResolver">The service that handles image uploads.</param>
        /// <param name="sqlExecuter">The class used to perform database transactions towards galteNix.</param>
        /// <param name="attributeConfig">Current used configuration of galteNix attribute to Revit parameter link</param>
        /// <param name="galtenixFilter">A filter to apply to the list of galteNix items. Should contain a "Address" search literal field.</param>
        /// <param name="revitobjects"></param>
        /// <param name="returnMsg">A message string written to the UI after a successful sync.</param>
        /// <returns>True if it succeeded, false otherwise</returns>
        public bool SyncGaltenixAndRevit(SyncConfig config, IRevitCommandData data, IImageUploadServiceResolver imageServiceResolver,
            ISqlExecuter sqlExecuter, IAttributeConfigurationExtended attributeConfig, DbFilter galtenixFilter, IEnumerable<SpatialElement> revitobjects, out string returnMsg)
        {
            // Unlike SyncMatch, this fetches items with all attributes, because the sync writes
            // attribute values in both directions.
            var galtenixObjects = GetdPrisatraObjects(true, attributeConfig, galtenixFilter);

            // Matching uses the sync manager built from the attributeConfig argument; the per-item
            // sync below uses one built from config.AttributeConfiguration.
            var matchResult = GetSyncManager(attributeConfig).SyncMatch(galtenixObjects, revitobjects, data, this is RoomLevelSyncType);

            // Stays null on every failure path except a failed commit. On success it is built by
            // concatenation, where a null left side counts as empty; if all counters are zero it
            // is still null.
            returnMsg = null;
            var trans = RevitUtils.InitializeTransaction(data.Document);

            // Nothing has been changed yet, so returning here needs no rollback.
            if (trans.Start("SynchronizeCommand with galteNix") != TransactionStatus.Started || !data.Document.IsModifiable)
            {
                TaskDialog.Show(Languages.Language.GetLang("LANG_UNABLE_TO_START_TRANSACTION_TITLE"), Languages.Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
                return false;
            }

            config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_CREATING_PARAMETERS"));

            //Need to regenerate room parameter file if selected attributes are changed
            //to make sure the new parameter are written to the file.
            CreateSharedParameters(config.AttributeConfiguration, data.Document);

            var syncManager = GetSyncManager(config.AttributeConfiguration);

            // Counters for the result message; clear counts are kept apart for the galteNix side
            // and the Revit side.
            var createCount = 0;
            var deleteCount = 0;
            var updateCount = 0;
            var m_clearGaltenixCount = 0;
            var clearRevitCount = 0;
            var count = 0;
            // The total covers only the lists that will actually be walked, so progress ends at
            // 100%. Example: 10 linked, 5 galteNix-only with Add on, Revit-only ignored gives 15;
            // after the 3rd item the progress is 3*100/15 = 20. Division happens only inside loops
            // over counted lists, so a zero total is never divided by.
            var total = matchResult.Linked.Count;
            if (config.AddGaltenixRoomToSchedule || config.ClearGaltenixValues)
                total += matchResult.OnlyGaltenix.Count;
            if (config.RemoveUnlinkedRevitRooms || config.ClearRevitValues)
                total += matchResult.OnlyExternalApplication.Count;

            config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_UPDATING_VARIABLE").FormatWith(RevitObjectLabel));
            // Cancelling at any point rolls back the whole transaction, including work already
            // done in earlier loops.
            foreach (var r in matchResult.Linked)
            {
                if (config.ViewModel.IsCanceled)
                {
                    trans.RollBack();
                    return false;
                }
                count++;
                config.ViewModel.ReportProgress((count * 100) / total);
                // One failing item rolls back every change. A galteNix item may link to several
                // Revit elements through ExternalElements, and each of them counts as an update;
                // otherwise the single element counts as one.
                if (!syncManager.SyncItemData(r.GaltenixItem, r.ExternalElement, r.ExternalElements, config.UpdateRoom, false, false))
                {
                    trans.RollBack();
                    return false;
                }
                updateCount += r.ExternalElements != null ? r.ExternalElements.Count() : 1;
            }

            // Adding takes precedence over clearing galteNix values, because the two options are
            // exclusive branches.
            if (config.AddGaltenixRoomToSchedule)
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_ADDING_VARIABLE").FormatWith(RevitObjectLabel));
                foreach (var room in matchResult.OnlyGaltenix)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        trans.RollBack();
                        return false;
                    }
                    count++;
                    config.ViewModel.ReportProgress((count * 100) / total);
                    // The subclass creates an element in the selected phase; a null result aborts
                    // the whole sync with a dialog.
                    var revitRoom = NewElement(data.Document, config.CurrentPhase);
                    if (revitRoom == null)
                    {
                        trans.RollBack();
                        TaskDialog.Show("galteNix Revit Plugin", Languages.Language.GetLang("LANG_CREATE_FAILED").FormatWith(RevitObjectLabel));
                        return false;
                    }
                    // Fills the new element from the galteNix item with flag values different from
                    // the linked-pair call above.
                    syncManager.SyncItemData(room, new RevitSpatialElement(revitRoom), false, false, true);
                    createCount++;
                }
            }
            else if (config.ClearGaltenixValues)
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_CLEARING").FormatWith(RevitObjectLabel));
                foreach (var room in matchResult.OnlyGaltenix)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        trans.RollBack();
                        return false;
                    }
                    count++;
                    config.ViewModel.ReportProgress((count*100)/total);
                    // Clears the synced values on the galteNix item that has no Revit counterpart.
                    syncManager.ClearValues(room);
                    m_clearGaltenixCount++;
                }
            }

            // Deleting unlinked Revit elements takes precedence over clearing their values.
            if (config.RemoveUnlinkedRevitRooms)
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_REMOVING_VARIABLE").FormatWith(RevitObjectLabel));
                // Starts at Cancel so the first placed element always prompts. The dialog is shown
                // again only while the last answer is Cancel, 0 or No, so any other answer (such
                // as NoToAll) is reused for every remaining placed element without asking.
                var memoryResult = MemoryBoxResult.Cancel;
                foreach (var item in matchResult.OnlyExternalApplication)
                {
                    var spatial = item.RevitElement;

                    //We breanch out if the user clicks on the cance
                    if (config.ViewModel.IsCanceled)
                    {
                        trans.RollBack();
                        return false;
                    }
                    count++;
                    // Only placed items need a confirmation before they are deleted
                    if (spatial.Location != null)
                    {
                        var spatialName = spatial.Name;
                        var roomNumber = spatial.Number;

                        string dialogMsg = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(RevitObjectLabel) + " " +
                            roomNumber + " - " + spatialName + " " + Languages.Language.GetLang("LANG_IS_PLACED_DO_YOU_STILL_WANT_TO_DELETE_IT");
                        if (memoryResult == MemoryBoxResult.Cancel
                            || (int)memoryResult == 0
                            || memoryResult == MemoryBoxResult.No)
                        {
                            var memoryBox = new MemoryBox();
                            memoryResult = memoryBox.ShowMemoryDialog(dialogMsg, "galteNix Revit Plugin");
                        }
                        // Skipped elements still advance the progress bar, so the count stays in
                        // step with the total.
                        if (memoryResult == MemoryBoxResult.NoToAll || memoryResult == MemoryBoxResult.No)
                        {
                            config.ViewModel.ReportProgress((count*100)/total);
                            continue;
                        }
                        // Cancel in the dialog aborts the whole sync and rolls back all earlier
                        // steps.
                        if (memoryResult == MemoryBoxResult.Cancel)
                        {
                            trans.RollBack();
                            return false;
                        }
                    }
                    // Deletes by element id only if the element still exists.
                    RevitUtils.DeleteIfExists(data.Document, spatial.Id);
                    deleteCount++;
                    config.ViewModel.ReportProgress((count*100)/total);
                }
            }
            else if (config.ClearRevitValues)
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_CLEARING").FormatWith(RevitObjectLabel));
                foreach (var item in matchResult.OnlyExternalApplication)
                {
                    if (config.ViewModel.IsCanceled)
                    {
                        trans.RollBack();
                        return false;
                    }
                    count++;
                    config.ViewModel.ReportProgress((count*100)/total);
                    syncManager.ClearValues(item);
                    clearRevitCount++;
                }
            }

            // Views are created inside the main transaction so they are committed with the data;
            // the images themselves are exported only after the commit.
            List<ViewImageExport> revitViewInfos = null;
            if (config.UploadPictures)
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_GENERATING_VIEWS_FOR_IMAGE_EXPORT"));
                revitViewInfos = CreateViewPlansForPicture(matchResult.Linked, config, data);
            }
            else
            {
                config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_END"));
            }

            // Checked again because the dialogs and view creation above ran while the transaction
            // was open.
            if (!data.Document.IsModifiable)
            {
                MessageBox.Show(Languages.Language.GetLang("LANG_THE_OPERATION_WAS_ABORTED_BECAUSE_THE_DOCUMENT_WAS_NOT_IN_A_MODIFIABLE_STATE"));
                trans.RollBack();
                return false;
            }
            // Regenerates so that the created elements and views are up to date before the commit.
            data.Document.Regenerate();

            if (trans.Commit() == TransactionStatus.Committed)
            {
                if (config.UploadPictures)
                {
                    // The second transaction holds the changes made while uploading, such as
                    // deleting temporary views. Its start status is not checked.
                    var startExportTrans = RevitUtils.InitializeTransaction(data.Document);
                    startExportTrans.Start("SynchronizeCommand with galteNix");
                    config.ViewModel.SetProgressText(Languages.Language.GetLang("LANG_UPLOADING_IMAGES_TO_GALTENIX"));
                    UploadPicturesFromViews(matchResult.Linked,
                        revitViewInfos, config, data, imageServiceResolver, sqlExecuter);
                    startExportTrans.Commit();
                }

                // Each non-zero counter adds one localized line, in the fixed order added,
                // deleted, updated, cleared galteNix, cleared Revit.
                if (createCount > 0)
                    returnMsg += Languages.Language.GetLang("LANG_ADDED_VARIABLES").FormatWith(createCount, RevitObjectLabel) + Environment.NewLine;

                if (deleteCount > 0)
                    returnMsg += Languages.Language.GetLang("LANG_DELETED_VARIABLES").FormatWith(deleteCount, RevitObjectLabel) + Environment.NewLine;

                if (updateCount > 0)
                    returnMsg += Languages.Language.GetLang("LANG_UPDATED_VARIABLES").FormatWith(updateCount, RevitObjectLabel) + Environment.NewLine;

                if (m_clearGaltenixCount > 0)
                    returnMsg += Languages.Language.GetLang("LANG_CLEARED_GALTENIX").FormatWith(m_clearGaltenixCount, GaltenixObjectLabel) + Environment.NewLine;

                if (clearRevitCount > 0)
                    returnMsg += Languages.Language.GetLang("LANG_CLEARED_REVIT").FormatWith(clearRevitCount, RevitObjectLabel) + Environment.NewLine;

                return true;
            }
            // A failed commit means no Revit change was kept.
            returnMsg = Languages.Language.GetLang("LANG_TRANSACTION_ABORTED_NO_UPDATE_WERE_MADE_IN_REVIT");
            return false;
        }

        /// <summary>
        /// Subclass writes the Revit shared parameters for the configured attributes. The sync
        /// calls it right after the transaction starts.
        /// </summary>
        public abstract void CreateSharedParameters(IAttributeConfigurationExtended config, Document doc);

        /// <summary>
        /// Subclass supplies the manager that matches items and copies or clears attribute values
        /// between a galteNix item and a Revit element.
        /// </summary>
        public abstract Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.RevitSpatialElementSyncManager<TDbItem> GetSyncManager(IAttributeConfigurationExtended config);

        //Abstract
        public abstract IAttributeConfigurationExtended GetAttributeConfiguration(IRevitCommandData data);

        public abstract void Initialize(IRevitCommandData data);

        /// <summary>
        /// Creates an empty Revit element in the given phase; the sync treats null as a failure.
        /// </summary>
        public abstract SpatialElement NewElement(Document doc, Phase phase);

        public abstract ViewModelBase GetSyncFilterResultViewModel(IAttributeConfigurationExtended currentConfig, IEnumerable<RevitSpatialElement> revitSpatialElements, DbFilter filter);

        /// <summary>
        /// Pairs a view to export with the galteNix item it shows and the image position. The
        /// position is 1 for detail, 2 for key plan, 4 for ceiling detail, or the number taken from
        /// an existing view's "(id-N)" tag. DeleteAfterUpload is true only for views created in
        /// this run while DoNotDeleteViews is off.
        /// </summary>
        private class ViewImageExport
        {
            public ViewImageExport(RevitUtils.ViewInfo viewInfo, IParametricItem room, int position)
            {
                ViewInfo = viewInfo;
                Item = room;
                Position = position;
            }

            public RevitUtils.ViewInfo ViewInfo
            {
                get;
                private set;
            }
            public IParametricItem Item
            {
                get;
                private set;
            }
            public int Position
            {
                get;
                private set;
            }

            public bool DeleteAfterUpload { get; set; }

            public ElementId ViewId
            {
                get
                {
                    return ViewInfo.ViewId;
                }

            }
        }

        /// <summary>
        /// Get attributeConfiguration with key included if it were not already there.
        /// This is used when you need to run a SQL query from data in galteNix and only
        /// described an attribute list in the selected configuration
        /// </summary>
        /// <param name="selectedAttributeConfiguration"></param>
        /// <param name="galtenixAttributeManager"></param>
        /// <param name="attributeIds"></param>
        /// <returns></returns>
        protected List<DbAttributeDefinition> GetDbAttributesWithKey(IAttributeConfigurationExtended selectedAttributeConfiguration, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string[] attributeIds)
        {
            // Resolves each id through the attribute manager. The "as" cast adds null for any
            // attribute that is not a DbAttributeDefinition.
            var dbAttributedefinitions = new List<DbAttributeDefinition>();
            foreach (var attributeId in attributeIds)
            {
                dbAttributedefinitions.Add(galtenixAttributeManager.GetAttributeDescriptorForId(attributeId).Attribute as DbAttributeDefinition);
            }
            // Normally the key attributes should already be in the config
            if (!dbAttributedefinitions.Contains(selectedAttributeConfiguration.GaltenixAttributeKeyDefinition))
                dbAttributedefinitions.Add(selectedAttributeConfiguration.GaltenixAttributeKeyDefinition);

            return dbAttributedefinitions;
        }

        /// <summary>
        /// Runs after the main commit. It deletes old images if requested, exports all exportable
        /// views to a temp folder in one call, then uploads each file whose name carries a view's
        /// "(roomId-position)" tag. Finally it deletes temporary views and restores the selection.
        /// </summary>
        private static void UploadPicturesFromViews(ICollection<LinkedItemBase<RevitSpatialElement, TDbItem>> allRooms, List<ViewImageExport> viewsToUpload,
           SyncConfig config, IRevitCommandData data, IImageUploadServiceResolver imageServiceResolver, ISqlExecuter sqlExecuter)
        {
            // Selection is only available when the command data is RevitExternalCommandData; for
            // other data the null-conditional calls skip saving, clearing and restoring.
            var revitExternalCommandData = data as RevitExternalCommandData;
            var selectedElementIds = revitExternalCommandData?.ActiveUIDocument.Selection.GetElementIds();
            revitExternalCommandData?.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>());

            var builderFactory = new DbItemBuilderFactory(sqlExecuter, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance);

            // Removes every image of every linked item before any upload. The service is picked
            // from the first item's type and used for all of them, and every item is cast to
            // AbstractRoom.
            if (config.DeletePictures && allRooms.Count > 0)
            {
                // Make sure all pictures are deleted first
                IEnumerable<AbstractRoom> roomsForAllItems = allRooms.Select(item => item.GaltenixItem).Cast<AbstractRoom>();
                IEnumerable<int> roomIdsFromAllItems = roomsForAllItems.Select(room => room.Id);
                IImageService imageService = imageServiceResolver.GetServiceFor(allRooms.First().GaltenixItem.GetType(), builderFactory);
                imageService.DeleteAllImages(roomIdsFromAllItems, sqlExecuter);
            }

            // Returns before export when no view can be exported; any deletion of old images has
            // already happened.
            if (!viewsToUpload.Any(v => v.ViewInfo.CanBeExported))
                return;

            List<ElementId> viewsIdsToExport = viewsToUpload
                .Where(info => info.ViewInfo.CanBeExported)
                .Select(info => info.ViewId)
                .ToList();

            // With more than one view, an active view in first place is moved to the end, e.g.
            // [A(active), B, C] becomes [B, C, A].
            var activeViewId = data.Document.ActiveView?.Id;
            if (activeViewId != null && viewsIdsToExport.Count > 1)
            {
                if (viewsIdsToExport[0] == activeViewId)
                {
                    viewsIdsToExport.RemoveAt(0);
                    viewsIdsToExport.Add(activeViewId);
                }
            }

            // The fixed temp subfolder is wiped and recreated so files from earlier runs cannot be
            // matched. An IOException is only shown, and the export still goes on.
            string exportRootPath = Path.Combine(Path.GetTempPath(), "galtenix_revit_image_export");
            try
            {
                // Remove any earlier exports
                if (Directory.Exists(exportRootPath))
                    FileSystemHelper.ForceDeleteDirectory(exportRootPath);
                Directory.CreateDirectory(exportRootPath);
            }
            catch (IOException e)
            {
                MessageBox.Show(e.Message);
            }

            // Image width comes from the registry, defaulting to 800 pixels. Files are written
            // with the "export" prefix inside the folder, as PNG for both hidden-line and shaded
            // views.
            var options = new ImageExportOptions()
            {
                PixelSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800),
                ExportRange = ExportRange.SetOfViews,
                FilePath = Path.Combine(exportRootPath, "export"),
                HLRandWFViewsFileType = ImageFileType.PNG,
                ShadowViewsFileType = ImageFileType.PNG
            };
            options.SetViewsAndSheets(viewsIdsToExport);

            try
            {
                // Revit exceptions are rethrown as GaltenixException. Viewer mode is recognised
                // only by this exact message text; any other InvalidOperationException is rethrown
                // unchanged.
                data.Document.ExportImage(options);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                if (e.Message == "Exporting is not allowed in the current application mode.")
                {
                    throw new GaltenixException("Unable to export images in Viewer mode", e);
                }
                throw;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException e)
            {
                throw new GaltenixException(e.Message, e);
            }
            catch (InternalException e)
            {
                throw new GaltenixException(e.Message, e);
            }

            // All files
            List<string> exportedFiles = Directory.GetFiles(exportRootPath).ToList();

            foreach (var viewImageInfo in viewsToUpload)
            {
                var room = (AbstractRoom) viewImageInfo.Item;
                int roomId = room.Id;
                // Matches the tag that view names carry. For room 42 and position 2 it matches
                // "(42-2)" but not "(142-2)", because the opening parenthesis must come right
                // before the id.
                var regexp = new Regex($@"\({roomId}-{viewImageInfo.Position}\)");

                // Relies on Revit putting the view name into the exported file name; a view can
                // yield no file, in which case nothing is uploaded for it.
                List<string> viewImages = exportedFiles.Where(@file => regexp.IsMatch(Path.GetFileName(@file))).ToList();
                foreach (string viewImage in viewImages)
                {
                    byte[] exportedBytes = File.ReadAllBytes(viewImage);

                    IImageService service = imageServiceResolver.GetServiceFor(viewImageInfo.Item.GetType(), builderFactory);
                    // Uploads the raw bytes first, then sets the note and position and saves them
                    // as a separate metadata update.
                    var img = service.UploadNewImageRaw(exportedBytes, room, sqlExecuter);
                    // The note is the localized "from Revit" text, followed by " - " and the view
                    // type when one is set.
                    img.Note = !string.IsNullOrWhiteSpace(viewImageInfo.ViewInfo.ViewType) ? $"{Languages.Language.GetLang("LANG_FROM_REVIT")} - {viewImageInfo.ViewInfo.ViewType}" : Languages.Language.GetLang("LANG_FROM_REVIT");
                    img.Position = viewImageInfo.Position;
                    service.UpdateImageMetadata(img, sqlExecuter);

                    // Removing the file from the list keeps it from being matched again for a
                    // later view.
                    FileSystemHelper.TryDelete(viewImage);
                    exportedFiles.Remove(viewImage);
                }

                // Temporary views are deleted only after all of their images have been uploaded.
                if (viewImageInfo.DeleteAfterUpload)
                {
                    RevitUtils.DeleteIfExists(data.Document, viewImageInfo.ViewId);
                }
            }

            revitExternalCommandData?.ActiveUIDocument.Selection.SetElementIds(selectedElementIds);
        }

        /// <summary>
        /// Builds the list of views to export for each placed linked room. It reuses views whose
        /// names end with the "(id-N)" tag, creates missing detail views always and key plan and
        /// ceiling views only when those options are on, and adds any other tagged views. An empty
        /// room list gives an empty result.
        /// </summary>
        private static List<ViewImageExport> CreateViewPlansForPicture(IList<LinkedItemBase<RevitSpatialElement, TDbItem>> allRooms, SyncConfig options, IRevitCommandData data)
        {
            var resultList = new List<ViewImageExport>();
            if (allRooms.Count == 0)
                return resultList;

            // Template existence is looked up once per call and passed down, so creating a view
            // does no search when the template is missing.
            bool detailViewExsits = GetViewTemplateByName("galtenix-detail-view-template", data) != null;
            bool keyPlanViewExsits = GetViewTemplateByName("galtenix-key-plan-view-template", data) != null;
            bool detailCeilingExsits = GetViewTemplateByName("galtenix-detail-ceiling-plan-view-template", data) != null;
            // Unplaced rooms (null Location) get no views.
            var linkedRooms = allRooms.Where(room => room.ExternalElement.RevitElement.Location != null);
            // Existing view names are read once, before any view is created in this call.
            List<RevitUtils.ViewInfo> existingViews = RevitUtils.GetViewInfos(data.Document);

            foreach (var room in linkedRooms)
            {
                var revitRoom = room.ExternalElement.RevitElement;
                var galtenixRoom = room.GaltenixItem;
                object dRofusroomId = galtenixRoom.GetIdAttribute().Value;

                // Captures the position number from tags such as "(42-7)" anywhere in a view name.
                var regexp = new Regex(@"\({0}-([0-9]+)\)".FormatWith(dRofusroomId));
                var existingViewsForRoom = existingViews.Where(viewInfo => regexp.IsMatch(viewInfo.ViewName)).ToList();

                // Find or create detail view
                string viewId = $"({dRofusroomId}-1)";
                // A reused view must end with the exact tag. It is never deleted after upload, and
                // it is removed from the per-room list so the final loop does not add it twice.
                RevitUtils.ViewInfo foundView = existingViewsForRoom.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (foundView != null)
                {
                    resultList.Add(new ViewImageExport(foundView.WithViewType(Languages.Language.GetLang("LANG_ROOM_DETAIL_SUFFIX")), galtenixRoom, 1) {DeleteAfterUpload = false});
                    existingViewsForRoom.Remove(foundView);
                }
                else
                {
                    string viewName = string.Format(Languages.Language.GetLang("LANG_ROOM_DETAIL"), revitRoom.Number, viewId);
                    var detailView = CreateRoomDetailPlanView(revitRoom, ViewFamily.FloorPlan, viewName, detailViewExsits, "galtenix-detail-view-template", 2, data, options);
                    resultList.Add(new ViewImageExport(RevitUtils.ViewInfo.Create(detailView, Languages.Language.GetLang("LANG_ROOM_DETAIL_SUFFIX")), galtenixRoom, 1) { DeleteAfterUpload = !options.DoNotDeleteViews });
                }

                // Find or create key plan view
                viewId = $"({dRofusroomId}-2)";
                foundView = existingViewsForRoom.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (foundView != null)
                {
                    resultList.Add(new ViewImageExport(foundView.WithViewType(Languages.Language.GetLang("LANG_ROOM_KEY_PLAN_SUFFIX")), galtenixRoom, 2) {DeleteAfterUpload = false});
                    existingViewsForRoom.Remove(foundView);
                }
                else if (options.GenerateKeyPlanView)
                {
                    string viewName = string.Format(Languages.Language.GetLang("LANG_ROOM_KEY_PLAN"), revitRoom.Number, viewId);
                    var keyPlanView = CreateKeyPlanView(revitRoom, viewName, keyPlanViewExsits, "galtenix-key-plan-view-template", 2, data);
                    resultList.Add(new ViewImageExport(RevitUtils.ViewInfo.Create(keyPlanView, Languages.Language.GetLang("LANG_ROOM_KEY_PLAN_SUFFIX")), galtenixRoom, 2) { DeleteAfterUpload = !options.DoNotDeleteViews });
                }

                // Find or create detail ceiling plan view
                viewId = $"({dRofusroomId}-4)";
                foundView = existingViewsForRoom.FirstOrDefault(viewInfo => viewInfo.ViewName.EndsWith(viewId));
                if (foundView != null)
                {
                    resultList.Add(new ViewImageExport(foundView.WithViewType(Languages.Language.GetLang("LANG_ROOM_CEILING_DETAIL_SUFFIX")), galtenixRoom, 4) {DeleteAfterUpload = false});
                    existingViewsForRoom.Remove(foundView);
                }
                else if (options.GenerateDetailCeilingPlanView)
                {
                    string viewName = string.Format(Languages.Language.GetLang("LANG_ROOM_CEILING_DETAIL"), revitRoom.Number, viewId);
                    var detailViewCeiling = CreateRoomDetailPlanView(revitRoom, ViewFamily.CeilingPlan, viewName, detailCeilingExsits, "galtenix-detail-ceiling-plan-view-template", 2, data, options);

                    // The ceiling plan's bottom underlay is set to the room's level;
                    // CreateRoomDetailPlanView has cleared it for newly created views.
                    Parameter parameter = detailViewCeiling.get_Parameter(BuiltInParameter.VIEW_UNDERLAY_BOTTOM_ID);
                    parameter.Set(revitRoom.LevelId);

                    resultList.Add(new ViewImageExport(RevitUtils.ViewInfo.Create(detailViewCeiling, Languages.Language.GetLang("LANG_ROOM_CEILING_DETAIL_SUFFIX")), galtenixRoom, 4) { DeleteAfterUpload = !options.DoNotDeleteViews });
                }

                // Iterate configuration
                foreach (var info in existingViewsForRoom)
                {
                    int position = System.Convert.ToInt32(regexp.Match(info.ViewName).Groups[1].Captures[0].Value);
                    resultList.Add(new ViewImageExport(info, galtenixRoom, position) { DeleteAfterUpload = false });
                }
            }

            return resultList;
        }

        /// <summary>
        /// Makes a plan view cropped to one room. When the active view is a floor plan, a floor
        /// plan is wanted and the object filter is AllInCurrentLevel or AllSelected, the active
        /// view is duplicated and keeps its settings. Otherwise a new plan is created on the room's
        /// level from the first view family type of the wanted family, with the template,
        /// discipline and underlay set.
        /// </summary>
        private static ViewPlan CreateRoomDetailPlanView(SpatialElement revitRoom, ViewFamily viewType, string viewName, bool viewTemplateExists, string viewTemplateName, int padding, IRevitCommandData data, SyncConfig options)
        {
            var viewTypes = new FilteredElementCollector(data.Document).OfClass(typeof(ViewFamilyType))
                .Select(elem => new { elem, type = elem as ViewFamilyType })
                .Where(a => a.type.ViewFamily == viewType)
                .Select(a => a.type);

            var activeView = data.Document.ActiveView;

            ViewPlan viewPlan;
            if (activeView.ViewType == ViewType.FloorPlan && viewType == ViewFamily.FloorPlan && (Equals(options.ViewModel.SelectedRevitObjectFilter.Index, RevitObjectFilterType.AllInCurrentLevel) ||
                                                                                              Equals(options.ViewModel.SelectedRevitObjectFilter.Index, RevitObjectFilterType.AllSelected)))
            {
                var duplicateElementId = activeView.Duplicate(ViewDuplicateOption.Duplicate);
                viewPlan = data.Document.GetElement(duplicateElementId) as ViewPlan;
            }
            else
            {
                // The template is applied only on this path; a duplicated view keeps whatever the
                // active view had.
                viewPlan = ViewPlan.Create(data.Document, viewTypes.First().Id, revitRoom.LevelId);
                ApplyViewTemplate(viewPlan, viewTemplateExists, viewTemplateName, data);
                Parameter parameter = viewPlan.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEW_DISCIPLINE);
                if (parameter != null && !parameter.IsReadOnly)
                {
                    parameter.Set(4095);
                }
                parameter = viewPlan.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEW_UNDERLAY_BOTTOM_ID);
                if (parameter != null && !parameter.IsReadOnly)
                {
                    // Clears the underlay so no other level shows beneath the room.
                    parameter.Set(ElementId.InvalidElementId);
                }
            }

            // Revit view names must be unique and may not hold certain characters; this strips
            // everything outside a small ASCII set.
            viewPlan.Name = RemoveInvalidCharsFromViewName(viewName);

            // The bounding box is read in the new view. The registry switch forces a rectangular
            // crop; otherwise the room outline is tried first.
            BoundingBoxXYZ bb = revitRoom.get_BoundingBox(viewPlan);
            if (Registry.ReadBoolean(Registry.Key.RoomBoudingBoxExport))
            {
                ApplyDetaildViewByBoundingBox(padding, bb, viewPlan);
            }
            else
            {
                bool exported;
                try
                {
                    exported = ApplyDetaildViewByCurveLoop(revitRoom, viewPlan);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    exported = false;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    exported = false;
                }

                // Fall back to bounding box
                if (!exported)
                {
                    ApplyDetaildViewByBoundingBox(padding, bb, viewPlan);
                }
            }
            return viewPlan;
        }

        /// <summary>
        /// Keeps only ASCII letters, digits, hyphen, dot, underscore, parentheses and spaces.
        /// Example: "Room: 1/01 (42-1)" becomes "Room 101 (42-1)", and "Køkken" becomes "Kkken".
        /// </summary>
        private static string RemoveInvalidCharsFromViewName(string viewName)
        {
            var regex = new Regex(@"[^a-zA-Z0-9-\._\(\) ]");
            viewName = regex.Replace(viewName, string.Empty);
            return viewName;
        }

        /// <summary>
        /// Pads the box on X and Y in Revit internal units (feet) and flattens Z to 0. Example:
        /// padding 2 with box (0,0)-(10,8) gives a crop of (-2,-2)-(12,10). With a null box the
        /// crop is left unchanged but still switched on and shown.
        /// </summary>
        private static void ApplyDetaildViewByBoundingBox(int padding, BoundingBoxXYZ bb, View view)
        {
            if (bb != null)
            {
                var cropBox = new BoundingBoxXYZ()
                {
                    Max = new XYZ(bb.Max.X + padding, bb.Max.Y + padding, 0),
                    Min = new XYZ(bb.Min.X - padding, bb.Min.Y - padding, 0)
                };
                view.CropBox = cropBox;
            }
            view.CropBoxActive = true;
            view.CropBoxVisible = true;
        }

        /// <summary>
        /// Crops the view to the room's first boundary loop. Lines are kept as they are, and each
        /// other curve is tessellated into straight segments between consecutive points, so an arc
        /// of 5 points gives 4 lines. It returns false when there is no boundary or Revit rejects
        /// the shape, so the caller can fall back.
        /// </summary>
        private static bool ApplyDetaildViewByCurveLoop(SpatialElement revitRoom, View view)
        {
            var boundaryOptions = new SpatialElementBoundaryOptions();
            var boundaries = revitRoom.GetBoundarySegments(boundaryOptions).FirstOrDefault();
            if (boundaries == null)
            {
                return false;
            }
            var boundaryCurves = new List<Curve>();
            foreach (var segment in boundaries)
            {
                var curve = segment.Curve;
                if (curve is Autodesk.Revit.DB.Line)
                {
                    boundaryCurves.Add(curve);
                }
                else
                {
                    var xyzs = curve.Tessellate();
                    int index = -1;
                    foreach (var xyz in xyzs)
                    {
                        index++;
                        if (index < xyzs.Count - 1)
                            boundaryCurves.Add((Autodesk.Revit.DB.Curve)Autodesk.Revit.DB.Line.CreateBound(xyzs[index], xyzs[index + 1]));
                    }

                }
            }

            // CurveLoop.Create can throw for segments that do not join; the caller catches the
            // Revit exceptions.
            var cropLoop = CurveLoop.Create(boundaryCurves);
            view.CropBoxActive = true;
            var cropManager = view.GetCropRegionShapeManager();
            if (cropManager.IsCropRegionShapeValid(cropLoop))
            {
                cropManager.SetCropRegionShape(cropLoop);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches only view templates and returns the first one whose name matches exactly, or
        /// null.
        /// </summary>
        private static View GetViewTemplateByName(string name, IRevitCommandData data)
        {
            var allViews = new FilteredElementCollector(data.Document);
            return allViews.OfClass(typeof(View)).OfType<View>().Where(view => view.IsTemplate).FirstOrDefault(view => view.Name == name);
        }

        /// <summary>
        /// Applies the named template when it exists. It sets the VIEW_TEMPLATE parameter if it is
        /// writable and also assigns ViewTemplateId.
        /// </summary>
        private static void ApplyViewTemplate(View view, bool viewTemplateExists, string viewTemplateName, IRevitCommandData data)
        {
            if (viewTemplateExists)
            {
                View viewTemplate = GetViewTemplateByName(viewTemplateName, data);
                if (viewTemplate != null)
                {
                    Parameter parameter = view.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEW_TEMPLATE);
                    if (parameter != null && !parameter.IsReadOnly)
                    {
                        parameter.Set(viewTemplate.Id);
                    }
                    view.ViewTemplateId = viewTemplate.Id;
                }
            }
        }

        /// <summary>
        /// Makes a floor plan on the room's level, cropped to the walls visible in it. It
        /// highlights the room by placing analysis results on every face of its closed shell and
        /// applies a named display style. Only Room and Space elements are supported.
        /// </summary>
        private static View CreateKeyPlanView(SpatialElement room, string viewName, bool viewTemplateExists, string viewTemplateName, int padding, IRevitCommandData data)
        {
            var viewTypes = new FilteredElementCollector(data.Document).OfClass(typeof(ViewFamilyType))
                .Select(elem => new { elem, type = elem as ViewFamilyType })
                .Where(a => a.type.ViewFamily == ViewFamily.FloorPlan)
                .Select(a => a.type);

            ViewPlan viewPlan = ViewPlan.Create(data.Document, viewTypes.First().Id, room.LevelId);
            viewPlan.Name = RemoveInvalidCharsFromViewName(viewName);

            if (viewPlan == null)
            {
                throw new System.ApplicationException("Unable to create a new view plan {0}, {1}".FormatWith(viewName, ViewPlanType.FloorPlan));
            }

            viewPlan.CropBoxActive = true;
            viewPlan.CropBoxVisible = true;

            ApplyViewTemplate(viewPlan, viewTemplateExists, viewTemplateName, data);

            Parameter parameter = viewPlan.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEW_DISCIPLINE);
            if (parameter != null && !parameter.IsReadOnly)
            {
                parameter.Set(4095);
            }
            parameter = viewPlan.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.VIEW_UNDERLAY_BOTTOM_ID);
            if (parameter != null && !parameter.IsReadOnly)
            {
                parameter.Set(ElementId.InvalidElementId);
            }
            // Regenerates the new view before its visible walls are collected and measured.
            data.Document.Regenerate();
            /* Bounds should be calculated from walls only */

            double maxX = Double.MinValue;
            double maxY = Double.MinValue;
            double minX = Double.MaxValue;
            double minY = Double.MaxValue;
            var viewId = viewPlan.Id;

            if (FilteredElementCollector.IsViewValidForElementIteration(data.Document, viewId))
            {
                IList<Element> walls = new FilteredElementCollector(data.Document, viewId)
                    .OfClass(typeof (Wall)).ToElements();
                foreach (var wall in walls)
                {
                    BoundingBoxXYZ bb = wall.get_BoundingBox(viewPlan);
                    if (bb != null)
                    {
                        maxX = Math.Max(maxX, bb.Max.X);
                        maxY = Math.Max(maxY, bb.Max.Y);
                        minX = Math.Min(minX, bb.Min.X);
                        minY = Math.Min(minY, bb.Min.Y);
                    }
                }
                if (maxX != Double.MinValue)
                {
                    var boundingBox = new BoundingBoxXYZ();
                    boundingBox.Max = new XYZ(maxX + padding, maxY + padding, 0);
                    boundingBox.Min = new XYZ(minX - padding, minY - padding, 0);
                    viewPlan.CropBox = boundingBox;
                }
            }

            // Reuses the view's spatial field manager or creates one with one measurement per
            // point.
            var analysisManager = SpatialFieldManager.GetSpatialFieldManager(viewPlan) ??
                                  SpatialFieldManager.CreateSpatialFieldManager(viewPlan, 1);

            var results = analysisManager.GetRegisteredResults();
            int schemaIndex = 0;
            string schemaName = Languages.Language.GetLang("LANG_GALTENIX_KEY_PLAN");
            bool found = false;

            // Looks for an already registered schema by its localized name, so repeated runs do
            // not register duplicates.
            foreach (int resultId in results)
            {
                if (analysisManager.GetResultSchema(resultId).Name == schemaName)
                {
                    found = true;
                    schemaIndex = resultId;
                    break;
                }
            }

            if (!found)
            {
                var schema = new AnalysisResultSchema(schemaName, Languages.Language.GetLang("LANG_ANALYSIS_SCHEMA_USED_FOR_HIGHLIGHTING_ELEMENTS_FOR_KEY_PLANS"));
                schemaIndex = analysisManager.RegisterResult(schema);
            }

            // Its Transform positions each face primitive. Without a box or a shell, no faces are
            // highlighted, but the display style is still applied.
            var roomBoundingBox = room.get_BoundingBox(viewPlan);

            GeometryElement shell;

            if (room is Autodesk.Revit.DB.Architecture.Room)
            {
                shell = (room as Autodesk.Revit.DB.Architecture.Room).ClosedShell;
            }
            else if (room is Autodesk.Revit.DB.Mechanical.Space)
            {
                shell = (room as Autodesk.Revit.DB.Mechanical.Space).ClosedShell;
            }
            else
            {
                // Any other spatial element type aborts the key plan with NotSupportedException.
                throw new System.NotSupportedException("Can only create key plan for room or space");
            }

            if (null != shell && roomBoundingBox != null)
            {
                foreach (var obj in shell)
                {
                    var solid = obj as Solid;
                    if (null != solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            // One primitive per face, each holding a single value of 10.0 at the
                            // face's UV maximum corner.
                            int spatialFieldId = analysisManager.AddSpatialFieldPrimitive(face, roomBoundingBox.Transform);

                            IList<UV> uvPts = new List<UV>();
                            BoundingBoxUV bb = face.GetBoundingBox();

                            UV uv = bb.Max;
                            uvPts.Add(new UV(uv.U, uv.V));

                            FieldDomainPointsByUV pts = new FieldDomainPointsByUV(uvPts);
                            var doubleList = new List<double>();
                            IList<ValueAtPoint> vList = new List<ValueAtPoint>();

                            doubleList.Add(10.0);
                            vList.Add(new ValueAtPoint(doubleList));

                            FieldValues vals = new FieldValues(vList);

                            analysisManager.UpdateSpatialFieldPrimitive(spatialFieldId, pts, vals, schemaIndex);
                        }
                    }
                }

            }
            // The display style is found or created by name and then assigned to the view.
            var displayStyle = GetOrCreateRoomKeyPlanAnalysisDisplayStyle(10, "galtenix-key-plan-highlight-style", data);
            viewPlan.AnalysisDisplayStyleId = displayStyle.Id;

            return viewPlan;
        }

        /// <summary>
        /// Returns the first display style with the given name, or creates one. A new style has no
        /// grid lines, solid colour ranges, two legend steps and a hidden legend and data
        /// description.
        /// </summary>
        private static AnalysisDisplayStyle GetOrCreateRoomKeyPlanAnalysisDisplayStyle(double maxVal, string name, IRevitCommandData data)
        {
            AnalysisDisplayStyle res = null;

            FilteredElementCollector elementCollector = new FilteredElementCollector(data.Document);
            var elementList = elementCollector.OfClass(typeof(AnalysisDisplayStyle)).ToElements();
            IEnumerable<Element> filteredList = elementList.Where(element => element.Name == name);

            if (!filteredList.Any())
            {
                //Create new instance 
                AnalysisDisplayColoredSurfaceSettings surfaceSettings = new AnalysisDisplayColoredSurfaceSettings();
                surfaceSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();

                var minColor = new Color((byte)(0), (byte)(0), (byte)(0));
                var maxColor = new Color((byte)(255), (byte)(0), (byte)(0));

                colorSettings.MaxColor = minColor;
                colorSettings.MinColor = maxColor;
                colorSettings.ColorSettingsType = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.NumberOfSteps = 2;
                legendSettings.Rounding = 0.05;
                legendSettings.ShowDataDescription = false;
                legendSettings.ShowLegend = false;

                res = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(data.Document, name, surfaceSettings, colorSettings, legendSettings);
            }
            else
            {
                // Any element of this name found here is an AnalysisDisplayStyle, because the
                // collector was limited to that class.
                res = filteredList.Cast<AnalysisDisplayStyle>().ElementAt(0);
            }
            return res;
        }
    }
}
