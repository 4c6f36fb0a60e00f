/*
 * Shows the equipment of Revit rooms next to the galteNix article occurrences planned for them,
 * and lets the user add, delete, place, link, load and save the families behind each row. Work on
 * the Revit document is not done directly: it is queued through
 * GaltenixRevitPlugin.EnqueueOneTimeTask with this view model as owner, so it runs later on
 * Revit's side and CancelCommand can drop it. The helpers chain: GetRevitEquipment's per-type
 * entries feed GetGaltenixArticles and MergeEquipmentList, which pairs them with occurrences into
 * EquipmentViewModel rows in the shared Equipment collection, and GetMissingFamilySymbols attaches
 * further types to article rows by key. Download and upload progress comes back through the
 * IFileProgress members, which write ProgressText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using global::Torvoza.Galtenix.ViewModel;
using System.Windows;
using Torvoza.Galtenix.Classes;
using global::Torvoza.MVVM;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;
using IGaltenixFileServiceProgress = Torvoza.Galtenix.Fileservice.IFileProgress;
using System.IO;
using Torvoza.Galtenix.Classes.Item;
using System.Windows.Data;


namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Abstract Revit list built on the shared galteNix EquipmentListViewModel; it is also the
    /// progress sink handed to article downloads and uploads, and the ITaskOwner under which its
    /// queued Revit tasks are registered, which is how CancelAllTasks(this) finds them.
    /// </summary>
    public abstract class EquipmentListViewModel : global::Torvoza.Galtenix.ViewModel.EquipmentListViewModel,
        IGaltenixFileServiceProgress, ITaskOwner
    {
        /// <summary>
        /// Whether GetRevitEquipment also searches linked models; restored from the registry in the
        /// constructor and written back through LookForFamiliesInLinkedModels.
        /// </summary>
        private bool lookForFamiliesInLinkedModels;

        /// <summary>
        /// One model type found in a room together with the instances grouped under it;
        /// GetRevitEquipment creates these and MergeEquipmentList claims and removes them as rows
        /// take them.
        /// </summary>
        protected class RevitEquipmentListEntry
        {
            
            public FamilySymbol FamilySymbol { get; set; }
            /// <summary>
            /// GetRevitEquipment fills this with a materialized list, so enumerating it again does
            /// not repeat the room query.
            /// </summary>
            public IEnumerable<FamilyInstance> Instances { get; set; }
        }

        #region ctor
        /// <summary>
        /// Reads the current article attribute configuration from the plugin, restores the
        /// linked-model option and wires the commands; their handlers queue Revit work rather than
        /// touching the document here.
        /// </summary>
        protected EquipmentListViewModel(IRevitCommandData data)
        {

            // Later key lookups in the helpers and the add command all read
            // ArticleAttributeConfiguration, so it must be set before any of them runs.
            ArticleAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);

            lookForFamiliesInLinkedModels = Registry.ReadBoolean(Registry.Key.FFEOptionsLookInLinkedModels);

            SelectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectUniqueRoomAttributeConfiguration);
            SelectStandardRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectStandardRoomAttributeConfiguration);
            SelectArticleAttributeConfigurationCommand = new RevitDelegateCommand(SelectArticleAttributeConfiguration);
            UpdateGaltenixCommand = new RevitDelegateCommand(UpdateGaltenix);
            AddToGaltenixCommand = new RevitDelegateCommand(AddToGaltenix);
            DeleteFromGaltenixCommand = new RevitDelegateCommand(DeleteFromGaltenix);
            ToggleOptionsCommand = new RevitDelegateCommand(ToggleOptions);
            SelectEquipmentCommand = new RevitDelegateCommand(SelectEquipment);
            OpenEquipmentListInGaltenixCommand = new RevitDelegateCommand(OpenEquipmentListInGaltenix);
            SelectEquipmentCommand = new RevitDelegateCommand(SelectEquipment);

            DeleteEquipmentCommand = new RevitDelegateCommand(DeleteEquipment);
            AddEquipmentCommand = new RevitDelegateCommand(AddEquipment);
            LinkArticleCommand = new RevitDelegateCommand(LinkArticle);
            PlaceEquipmentCommand = new RevitDelegateCommand(PlaceEquipment);
            LoadFamilyCommand = new RevitDelegateCommand(LoadFamily);
            SaveFamilyCommand = new RevitDelegateCommand(SaveFamily);

            // IsCanceling is set and announced first so the cancel button disables while the tasks
            // owned by this view model are cancelled and the rows and status text are cleared; the
            // flag is then reset and announced again to re-enable it.
            CancelCommand = new RevitDelegateCommand(delegate
            {
                IsCanceling = true;

                CancelCommand.RaiseCanExecuteChanged();

                GaltenixRevitPlugin.CancelAllTasks(this);

                Equipment.Clear();

                ProgressText = "";

                IsCanceling = false;

                CancelCommand.RaiseCanExecuteChanged();

            }, p => !IsCanceling);

            // Enabled while at least one row reports CanAddMissingEquipment or CanDeleteFromRevit;
            // running it passes every row to UpdateAllRevit, which asks for confirmation before
            // changing the model.
            UpdateAllModelCommand = new RevitDelegateCommand(o => UpdateAllRevit(Equipment.Cast<EquipmentViewModel>()),
                p => Equipment.Cast<EquipmentViewModel>().Any(vm => vm.CanAddMissingEquipment)
                    || Equipment.Cast<EquipmentViewModel>().Any(vm => vm.CanDeleteFromRevit));

            OpenCategoryDialogCommand = new RevitDelegateCommand(o =>
            {
                // The category dialog needs the active document, so it is opened from a queued
                // task; the status text stays visible while the task waits for Revit.
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui => OpenCategoryDialog(new RevitIdelingCommandData(ui.ActiveUIDocument.Document)), this,
                    "Waiting for Revit...\nMove the mouse or select something if this hangs");

            });

            // The Revit-only parts of the view are shown for this list.
            RevitVisibility = Visibility.Visible;
        }
        #endregion

        public AttributeConfiguration StandardRoomAttributeConfiguration { get; protected set; }

        #region commands
        public DelegateCommand OpenCategoryDialogCommand { get; set; }

        public DelegateCommand UpdateAllModelCommand { get; set; }

        /// <summary>
        /// Fixed caption for the model-update button.
        /// </summary>
        public string UpdateAllModelCommandLabel
        {
            get
            {
                return "Update Revit";
            }
        }

        public DelegateCommand AddEquipmentCommand { get; set; }

        public DelegateCommand PlaceEquipmentCommand { get; set; }

        public DelegateCommand DeleteEquipmentCommand { get; set; }

        public DelegateCommand LinkArticleCommand { get; set; }

        public DelegateCommand LoadFamilyCommand { get; set; }
        public DelegateCommand SaveFamilyCommand { get; set; }



        #endregion

        /// <summary>
        /// Setting the option writes it to the registry at once, so new instances of this view
        /// model read it back in their constructor; GetRevitEquipment reads the field at call time.
        /// </summary>
        public bool LookForFamiliesInLinkedModels
        {
            get { return lookForFamiliesInLinkedModels; }
            set
            {
                lookForFamiliesInLinkedModels = value;

                Registry.WriteBoolean(Registry.Key.FFEOptionsLookInLinkedModels, value);
            }
        }

        #region actions

        /// <summary>
        /// Replaces the Revit selection with the row's instances that still resolve in the active
        /// document, skipping ids that no longer exist.
        /// </summary>
        public override void SelectEquipment(object param)
        {

            EquipmentViewModel vm = param as EquipmentViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                ui.ActiveUIDocument.Selection.Elements.Clear();

                List<string> elementsIds = vm.InstanceIdsInCurrentDocument;

                string roomId = vm.RevitRoomId;

                Element elem;
                foreach (string elementId in elementsIds)
                {
                    elem = ui.ActiveUIDocument.Document.GetElement(elementId);
                    if (elem != null)
                    {
                        ui.ActiveUIDocument.Selection.Elements.Add(elem);
                    }
                }

                // Only when something was selected does the view jump, and it shows the row's
                // Revit room element rather than the instances themselves.
                if (ui.ActiveUIDocument.Selection.Elements != null && ui.ActiveUIDocument.Selection.Elements.Size > 0)
                {
                    ui.ActiveUIDocument.ShowElements(ui.ActiveUIDocument.Document.GetElement(roomId));
                }


            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Deletes surplus instances of a row inside one Revit transaction. The number is
        /// min(ModelCountTotal - GrossCount, ModelCountCurrentModel): with 5 modeled, 3 planned and
        /// 4 in this document it removes 2, taken from the start of the row's instance ids.
        /// </summary>
        public void DeleteEquipment(object param)
        {
            EquipmentViewModel vm = (EquipmentViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(obj =>
            {
                Document doc = obj.ActiveUIDocument.Document;

                long count = Math.Min(vm.ModelCountTotal - vm.GrossCount, vm.ModelCountCurrentModel);


                // A copy, so the indexed list stays fixed while vm.DeleteInstance changes the row
                // inside the loop.
                List<string> instIds = vm.InstanceIdsInCurrentDocument.ToList();

                Transaction tran = new Transaction(doc, "Delete galteNix Equipment");

                tran.Start();

                for (int i = 0; i < count; i++)
                {

                    ICollection<ElementId> elementIds;

                    Element elem = doc.GetElement(instIds[i]);

                    // An id that no longer resolves is reported and skipped; the loop does not
                    // take another id in its place, so fewer instances than counted may be
                    // deleted.
                    if (elem == null)
                    {
                        MessageBox.Show("Unable to find element {0}".FormatWith(instIds[i]));
                        continue;
                    }
                    try
                    {
                        // Document.Delete returns the ids of every element it removed; only a
                        // non-empty result makes the row forget the id.
                        elementIds = doc.Delete(elem);
                    }
                    catch(Exception e)
                    {
                        MessageBox.Show(e.Message, "Unable to delete element");

                        continue;
                    }

                    if (elementIds != null && elementIds.Count > 0)
                    {
                        vm.DeleteInstance(instIds[i]);
                    }
                }
                // If the commit does not end as Committed, the method returns before the row is
                // removed or refreshed.
                if (tran.Commit() != TransactionStatus.Committed)
                {
                    return;
                }

                // A row left with no modeled instances leaves the list; otherwise Refresh
                // recomputes its counts.
                if (vm.ModelCountTotal == 0)
                {
                    Equipment.Remove(vm);
                }
                else
                {
                    vm.Refresh();
                }

                // Counts changed, so the update-all button re-evaluates whether any row still
                // needs work.
                this.UpdateAllModelCommand.RaiseCanExecuteChanged();


            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Creates the missing instances of a row: GrossCount - ModelCountTotal of them, so 4
        /// planned and 1 modeled gives 3.
        /// </summary>
        public void AddEquipment(object param)
        {
            EquipmentViewModel vm = param as EquipmentViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                Document doc = ui.ActiveUIDocument.Document;

                // A count of zero or less creates nothing, but the transaction below is still
                // started and committed empty.
                long count = vm.GrossCount - vm.ModelCountTotal;


                Transaction tran = new Transaction(doc, "Add galteNix Equipment");

                tran.Start();

                // Only the row's first family symbol in this document is used for the new
                // instances.
                FamilySymbol symbol = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());

                SpatialElement room = (SpatialElement)doc.GetElement(vm.RevitRoomId);

                for (int i = 0; i < count; i++)
                {
                    // Each new instance is placed at the room's own location point on the room's
                    // level, so all of them land on that one point.
                    LocationPoint point = room.Location as LocationPoint;

                    XYZ place = point.Point;

                    FamilyInstance instance = doc.Create.NewFamilyInstance(place, symbol, room,
                        room.Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

                    if (instance != null)
                    {
                        // The new instance's UniqueId is recorded on the row so its counts include
                        // it before the list is reloaded.
                        vm.AddInstance(instance.UniqueId);
                    }

                }

                tran.Commit();

                vm.Refresh();

                this.UpdateAllModelCommand.RaiseCanExecuteChanged();


            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Starts Revit's interactive placement for the row's type; the task ends early unless a
        /// plan view is active and the row has a symbol in this document.
        /// </summary>
        public void PlaceEquipment(object param)
        {
            EquipmentViewModel vm = param as EquipmentViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                if (ui.ActiveUIDocument == null || !(ui.ActiveUIDocument.ActiveView is ViewPlan))
                {
                    return;
                }

                Document doc = ui.ActiveUIDocument.Document;

                if (!vm.FamilySymbolIdsInCurrentDocument.Any())
                {
                    return;
                }

                FamilySymbol symbol;
                // With several symbols the user picks one; a null pick skips placement but still
                // refreshes the list.
                if (vm.FamilySymbolIdsInCurrentDocument.Count() > 1)
                {
                    List<FamilySymbol> symbols = vm.FamilySymbolIdsInCurrentDocument.Select(id => (FamilySymbol)doc.GetElement(id)).ToList();

                    symbol = SelectorDialog.Show("Choose wich symbol to place", symbols, "Name");
                }
                else
                {
                    symbol = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());
                }

                if (symbol != null)
                {
                    try
                    {
                        // Revit keeps placing until the user presses Esc; placement errors are
                        // shown instead of propagating.
                        ui.ActiveUIDocument.PromptForFamilyInstancePlacement(symbol);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }

                // The list is reloaded so instances placed by the user appear in the rows.
                RefreshCommand.Execute(null);


            }, this, "Place equipment in view and press ESC to end");
        }

        /// <summary>
        /// Opens the article synchronisation dialog for a row, preselecting its article or, failing
        /// that, the dialog's entry for the row's first family symbol.
        /// </summary>
        public void LinkArticle(object param)
        {
            EquipmentViewModel occ = param as EquipmentViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);

                ArticleSyncViewModel vm = new ArticleSyncViewModel(data);

                if (occ.Article != null)
                {
                    vm.SelectedArticleId = occ.Article.Id;
                }
                else if (occ.FamilySymbolIdsInCurrentDocument.Any())
                {
                    Document doc = ui.ActiveUIDocument.Document;

                    FamilySymbol symbol = (FamilySymbol)doc.GetElement(occ.FamilySymbolIdsInCurrentDocument.First());

                    // Matched by element id; if the symbol is not in the dialog's list, nothing is
                    // preselected.
                    vm.SelectedFamilySymbol = vm.FamilySymbols.FirstOrDefault(s => s.Symbol.Id == symbol.Id);
                }

                //refresh when the syncronisation window is closed
                ArticleSyncWindow syncWindow = new ArticleSyncWindow() { LoadedCommand = vm.LoadedCommand };

                // The dialog is modal, so the refresh below runs only after it closes.
                WpfUtil.ShowModalDialog(syncWindow, vm);

                RefreshCommand.Execute(null);

            }, this, "Linking...");
        }

        /// <summary>
        /// Downloads the row's article family into the temp folder on the calling thread, with
        /// progress reported back through this view model's IFileProgress members. The row must
        /// have an article.
        /// </summary>
        public void LoadFamily(object param)
        {
            EquipmentViewModel vm = (EquipmentViewModel)param;

            Article occ = vm.Article;

            ProgressText = "Starting download..";

            string filename;

            // Only a successful download queues the Revit task that loads the family, deletes the
            // downloaded file and reloads the list.
            if (occ.DownloadFamilyFile(Utils.GetdPrisatraTempPath(), out filename, this))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    Document doc = ui.ActiveUIDocument.Document;

                    FamilyFileManager.LoadFamily(new RevitIdelingCommandData(doc), filename, occ, ArticleAttributeConfiguration);

                    File.Delete(filename);

                    RefreshCommand.Execute(null);

                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            }

            // Cleared as soon as the task is queued, not when the family load finishes.
            ProgressText = string.Empty;
        }

        /// <summary>
        /// Uploads the family of the row's first symbol to its article: the family is opened for
        /// editing, saved as a temporary .rfa, closed and uploaded, and the temp file is removed. A
        /// row with no symbols throws before anything is queued.
        /// </summary>
        public void SaveFamily(object param)
        {
            EquipmentViewModel vm = (EquipmentViewModel)param;

            if (!vm.FamilySymbolIdsInCurrentDocument.Any())
            {
                throw new ApplicationException("There are no corresponding family symbols in current document.");
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                Document doc = ui.ActiveUIDocument.Document;

                FamilySymbol symbol = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());

                Family family = symbol.Family;

                // A non-editable family ends the task silently, without a refresh.
                if (!family.IsEditable)
                {
                    return;
                }

                try
                {
                    Document famDoc = doc.EditFamily(family);

                    string tempFile = Utils.TempFile("rfa");

                    famDoc.SaveAs(tempFile);

                    famDoc.Close();

                    vm.Article.UploadFamilyFile(tempFile, family.Name, this);

                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch (IOException e)
                    {
                        // A temp file that cannot be deleted is only reported; the upload has
                        // already happened.
                        ReportError(e.Message);
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    // Revit rejects SaveAs in viewer mode with this exact message; it is turned
                    // into a GaltenixException, and any other InvalidOperationException propagates
                    // unchanged.
                    if (ex.Message == "Saving is not allowed in the current application mode.")
                    {
                        throw new global::Torvoza.Galtenix.Exceptions.GaltenixException("Unable to save families in Viewer mode", ex);
                    }
                    else
                    {
                        throw;
                    }
                }

                RefreshCommand.Execute(null);

            }, this, "Saving Family...");
        }
        #endregion

        #region helpers

        /// <summary>
        /// Collects the family instances of the default categories inside the room and groups them
        /// into one entry per type; returns null when the room query gives null.
        /// </summary>
        protected IEnumerable<RevitEquipmentListEntry> GetRevitEquipment(SpatialElement room, IRevitCommandData data)
        {

            IEnumerable<Category> categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);

            IEnumerable<FamilyInstance> revitEquipment = RevitUtils.FamilyInstances(room, categories);

            if (revitEquipment == null)
            {
                return null;
            }

            // Every placement of every linked document is searched in the room's geometry using
            // that placement's transform, so a link placed twice is searched twice and its
            // instances are appended lazily.
            if (lookForFamiliesInLinkedModels)
            {
                IEnumerable<LinkedModelData> linkedDocInstances = LinkedModelsManager.GetAllLinkedDocumentInstances(data);

                IEnumerable<Category> linkedCategories;
                IEnumerable<FamilyInstance> instances;
                foreach (LinkedModelData md in linkedDocInstances)
                {
                    linkedCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(md.Document);

                    foreach (LinkedModelInstanceData lmid in md.Instances)
                    {

                        instances = RevitUtils.FamilyInstancesInRoomGeometry(room, linkedCategories, md.Document, lmid.LinkTransform);

                        if (instances != null)
                        {
                            revitEquipment = revitEquipment.Concat(instances);
                        }
                    }
                }
            }

            // Which symbols share an entry is decided by FamilySymbolComparer on the external key
            // definition; the entry's FamilySymbol is the key GroupBy picked for the group.
            FamilySymbolComparer comparer = new FamilySymbolComparer(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);
                
            // The result is deferred: each enumeration re-runs the grouping and builds new entry
            // objects, which matters to callers that later remove entries by reference.
            return revitEquipment.GroupBy(i => i.Symbol, comparer)
                .Select(g => new RevitEquipmentListEntry() { FamilySymbol = g.Key, Instances = g.ToList() });          
        }

        /// <summary>
        /// Returns the galteNix articles that match the given model entries, in combination with
        /// the room's occurrences and attribute definitions.
        /// </summary>
        protected IEnumerable<Article> GetGaltenixArticles(IEnumerable<RevitEquipmentListEntry> modelEquipment,
            IEnumerable<RoomArticleOccurrence> occurrences, List<DbAttributeDefinition> attributeDefinitions)
        {

            // Each group is reduced to its external key value, which the base class uses to pick
            // the matching Galtenix articles.
            IEnumerable<object> revitArticles = modelEquipment.Select(element =>
                RevitUtils.GetElementValue(element.FamilySymbol.Document, element.FamilySymbol, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition)
                        );

            return base.GetGaltenixArticles(revitArticles, occurrences, attributeDefinitions);
        }

        /// <summary>
        /// Builds the rows for one room. SyncMatch links articles to candidate symbols; each
        /// article's occurrences then become a row that takes its linked type's instances, borrows
        /// instances from rows of the same type, or stays galteNix-only. Two later passes give rows
        /// extra instances by key and from surplus rows, and types nobody claimed become model-only
        /// rows.
        /// </summary>
        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, 
            IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<Article> articles, AbstractRoom room, SpatialElement revitRoom)
        {

            // When the caller passes a List it is used as is, so the removals below also shrink
            // the caller's list.
            List<RevitEquipmentListEntry> articleCandidates = revitEquipment as List<RevitEquipmentListEntry> ?? revitEquipment.ToList();

            List<RoomArticleOccurrence> occurrenceList = occurrences as List<RoomArticleOccurrence> ?? occurrences.ToList();

            List<Article> rows = articles.ToList();

            // Snapshot of all candidate types before any are claimed; this is what SyncMatch
            // compares against.
            List<FamilySymbol> articleCandidateFamilies = articleCandidates.Select(s => s.FamilySymbol).ToList();


            List<EquipmentViewModel> equipmentList = new List<EquipmentViewModel>();


            //mapping between family symbols in Revit model 
            //and symol communicated to galteNix
            Dictionary<FamilySymbol, EquipmentViewModel> mapping = new Dictionary<FamilySymbol, EquipmentViewModel>();

            RevitArticleSyncManager syncer = new RevitArticleSyncManager(ArticleAttributeConfiguration);
            
            var res = syncer.SyncMatch(articles, articleCandidateFamilies, data, false);
            
            // Articles SyncMatch found no model counterpart for; unlinked rows below take their
            // article from here.
            List<Article> onlyGaltenix = res.AllOnlyGaltenix.Cast<Article>().ToList();

            // Responsibility filter chosen by the user; an empty array accepts every
            // responsibility.
            string[] responsibleValues = Registry.ReadStringArray(Registry.Key.ArticleResponsibility);

            FamilySymbolComparer symbolComparer = new FamilySymbolComparer(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);

            // One pass per article id: all occurrences of that article in the room feed a single
            // row.
            foreach (var occs in occurrenceList.GroupBy(o => o.ArticleId))
            {
                RevitLinkedItem<RevitArticle> linkedItem = res.Linked.FirstOrDefault(i => ((Article)i.GaltenixItem).Id == occs.Key);

                //An occurrence is not linked to an article
                //Currently, this can happend when
                //The article is dublicate in galteNix and not linked
                //-> For instance the article with article number 'X' 
                //   is set for two room types (a and b)
                //   and belongs to the same responsibility in the room types

                Article theArticle = rows.FirstOrDefault(a => a.Id == occs.Key);

                // Occurrences whose article is not among the loaded articles get no row.
                if (theArticle == null)
                {
                    continue;
                }

                //keep track of the responsibe children ids
                int[] parentIds = (int[])theArticle.GetAttribute("parent_children_ids").Value;

                if (linkedItem == null)
                {
                    // With no direct link, the first link whose article is one of the related ids
                    // is used instead.
                    linkedItem = res.Linked.FirstOrDefault(i => parentIds.Contains(((Article)i.GaltenixItem).Id));
                }

                if (linkedItem != null)
                {
                    FamilySymbol symbol = linkedItem.ExternalElement.RevitElement;

                    // Linked articles outside the responsibility filter get no row at all for this
                    // room.
                    if (!responsibleValues.Any() || responsibleValues.Contains(theArticle.GetAttribute("responsibility").StrValue))
                    {
                        // Looks for the linked type among the candidates still unclaimed in this
                        // room, comparing element ids.
                        RevitEquipmentListEntry foundFamilyLine = articleCandidates.FirstOrDefault(s => s.FamilySymbol.Id == linkedItem.ExternalElement.RevitElement.Id);

                        if (foundFamilyLine == null)
                        {
                            // The planned quantity to cover; occurrences of 2 and 3 give 5.
                            int occurrenceCount = occs.Sum(o => o.GrossQuantity);

                            EquipmentViewModel item = null;

                            // The linked type has no unclaimed instances here, so instances are
                            // borrowed from rows already built that hold the same type, largest
                            // DiffGrossModeledCount first.
                            foreach (
                                EquipmentViewModel sameTypeVM in
                                    equipmentList.Where(row => row.FamilySymbolIdsInCurrentDocument.Contains(symbol.UniqueId)).OrderByDescending(row => row.DiffGrossModeledCount))
                            {

                                // The new row is cloned once, from the first matching row; if no
                                // row holds the type, item stays null and this article gets no
                                // row.
                                item = item ?? sameTypeVM.Clone(revitRoom);

                                RevitLinkedItem<RevitArticle> externalData = res.Linked.FirstOrDefault(link => ((Article)link.GaltenixItem).Id.Equals(sameTypeVM.Article.Id));


                                FamilySymbol externalElementFound = externalData != null ? externalData.ExternalElement.RevitElement : null;

                                // The last argument is true when the borrowed type differs, by the
                                // key comparer, from the type linked to the source row's own
                                // article, or when that article has no link.
                                List<FamilyInstance> newFamilyInstances = sameTypeVM.PumpInstancesOfType(data.Document, symbol, occurrenceCount, !symbolComparer.Equals(symbol, externalElementFound)).ToList();

                                if (newFamilyInstances.Any())
                                {
                                    item.SetRevitInfo(newFamilyInstances, data.Document);

                                    // Each source is asked only for what is still missing: if the
                                    // first gives 3 of 5, the next is asked for 2.
                                    occurrenceCount = occurrenceCount - newFamilyInstances.Count;
                                }

                            }

                            if (item != null)
                            {
                                item.SetGaltenixInfo(theArticle, occs);
                                equipmentList.Add(item);
                            }
                        }
                        else
                        {
                            // The candidate is claimed: its instances go to the new row and it is
                            // removed so the later passes and the leftover loop cannot use it
                            // again.
                            EquipmentViewModel item = new EquipmentViewModel(this, room, revitRoom);

                            item.SetRevitInfo(foundFamilyLine.Instances, data.Document);

                            item.SetGaltenixInfo(theArticle, occs);

                            articleCandidates.Remove(foundFamilyLine);

                            mapping.Add(foundFamilyLine.FamilySymbol, item);

                            equipmentList.Add(item);

                        }
                    }
                }
                else
                {
                    EquipmentViewModel item = new EquipmentViewModel(this, room, revitRoom);

                    // The article has no link, so it is expected in the only-Galtenix result.
                    // First throws if SyncMatch did not report it there.
                    theArticle = onlyGaltenix.First(i => i.Id == occs.Key);

                    item.SetGaltenixInfo(theArticle, occs);

                    equipmentList.Add(item);

                }
            }

            //associate revit articles with galteNix articles
            foreach (EquipmentViewModel vm in equipmentList.Cast<EquipmentViewModel>())
            {
                                
                if(vm.Article != null)
                {
                    int[] artilceIds = (int[])vm.Article.GetAttribute("parent_children_ids").Value;

                    foreach (int lookupArticleId in artilceIds)
                    {
                        Article lookupArticle = rows.FirstOrDefault(a => a.Id == lookupArticleId);

                        string articleKey = null;

                        if (lookupArticle != null)
                        {
                            articleKey = lookupArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;

                            RevitEquipmentListEntry foundFamilyLine = articleCandidates.FirstOrDefault(s =>
                            {
                                // The candidate's key is recomputed for every comparison.
                                var k = syncer.GetElementKeyValueAsString(new RevitArticle(s.FamilySymbol, data), ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);

                                return k == articleKey;
                            }
                            );

                            if (foundFamilyLine != null)
                            {
                                vm.SetRevitInfo(foundFamilyLine.Instances.ToList(), data.Document);

                                articleCandidates.Remove(foundFamilyLine);
                            }
                        }
                    }
                }
            }

            //an article can have more than on current symbol
            foreach (EquipmentViewModel vm in equipmentList.Where(row => row.Article != null && res.Linked.Any() && row.DiffGrossModeledCount < 0))
            {
                // The row's own id is added to its related ids so its direct link is tried too.
                IEnumerable<int> lookupArticleIds =((int[])vm.Article.GetAttribute("parent_children_ids").Value).Concat(new[]{vm.Article.Id});


                foreach(int artilceIdLooup in lookupArticleIds)
                {
                    RevitLinkedItem<RevitArticle> linkedItem = res.Linked.FirstOrDefault(link => ((Article)link.GaltenixItem).Id == artilceIdLooup);

                    if(linkedItem != null)
                    {
                        // Surplus rows holding that linked type, largest surplus first.
                        IEnumerator<EquipmentViewModel> surplusEquipment = equipmentList
                            .Where(row => row.DiffGrossModeledCount > 0 && row.FamilySymbolIdsInCurrentDocument.Contains(linkedItem.ExternalElement.RevitElement.UniqueId))
                            .OrderByDescending(row => row.DiffGrossModeledCount)
                            .GetEnumerator();

                        // The shortfall is re-read after each transfer: with -2 left and a source
                        // showing +3, 2 instances are requested, and the loop ends once no
                        // shortfall remains or the sources run out.
                        while (vm.DiffGrossModeledCount < 0 && surplusEquipment.MoveNext())
                        {
                            List<FamilyInstance> @new = surplusEquipment.Current.PumpInstancesOfType(data.Document, linkedItem.ExternalElement.RevitElement,
                                                             (int)Math.Abs(vm.DiffGrossModeledCount), false).ToList();

                            if (@new.Any())
                            {
                                vm.SetRevitInfo(@new, data.Document);
                            }
                        }
                    }
                }

            }

            // Candidates nobody claimed become model-only rows.
            foreach (RevitEquipmentListEntry item in articleCandidates)
            {
                EquipmentViewModel m = new EquipmentViewModel(this, room, revitRoom);

                FamilySymbol sym = item.FamilySymbol;

                m.SetRevitInfo(articleCandidates.First(s => s.FamilySymbol.Id == sym.Id).Instances, data.Document);

                // When a link's symbol is this very symbol, the row also gets that article, with
                // an empty occurrence list.
                RevitLinkedItem<RevitArticle> linkedItem = res.Linked.FirstOrDefault(i => i.ExternalElement.RevitElement == sym);

                if (linkedItem != null)
                {
                    m.SetGaltenixInfo((Article)linkedItem.GaltenixItem, new List<RoomArticleOccurrence>());
                }
                equipmentList.Add(m);
            }

            // The finished rows are added to the shared Equipment collection through
            // AddRangeUnique.
            Equipment.AddRangeUnique(equipmentList);
        }

        /// <summary>
        /// Attaches family symbols to article rows by key. All symbols of the default categories in
        /// the document are indexed by their external key string; for each article row, its own and
        /// its related articles' galteNix keys are looked up.
        /// </summary>
        protected void GetMissingFamilySymbols(IEnumerable<EquipmentViewModel> equipmentList, IEnumerable<Article> articles, IRevitCommandData data)
        {
            
            List<EquipmentViewModel> list = equipmentList.Where(row => row.Article != null).ToList();

            List<Article> galtenixData = articles.ToList();

            IEnumerable<FamilySymbol> candidates = RevitUtils.GetFamilySymbols(data.Document, RevitExternalArticleAttributeManager.GetDefaultCategories(data));

            RevitArticleSyncManager syncronizer = new RevitArticleSyncManager(ArticleAttributeConfiguration);

            ILookup<string, FamilySymbol> rToSym = candidates.ToLookup(s => syncronizer.GetElementKeyValueAsString(new RevitArticle(s, data), ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));
            
            foreach (EquipmentViewModel vm in list.Where(vm => vm.Article != null))
            {

                IEnumerable<int> articketIdsLookup = Enumerable.Concat(
                    (int[])vm.Article.GetAttribute("parent_children_ids").Value ?? Enumerable.Empty<int>(), new[] { vm.Article.Id });

                foreach (int articleId in articketIdsLookup)
                {
                    Article galtenixArticle = galtenixData.FirstOrDefault(a => a.Id == articleId);

                    // Articles outside the loaded set are fetched from the project and cached in
                    // galtenixData, so each id is fetched at most once.
                    if (object.ReferenceEquals(null, galtenixArticle))
                    {
                        galtenixArticle = (Article)global::Torvoza.Galtenix.Classes.Item.CSProject.CurrentInstance.ArticleBuilder.GetItem(articleId);

                        galtenixData.Add(galtenixArticle);
                    }

                    string articleKey = galtenixArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;

                    // Only a key that maps to exactly one symbol is used; a key with no symbol or
                    // with two or more symbols is left alone.
                    if (rToSym.Contains(articleKey) && rToSym[articleKey].Count() == 1)
                    {
                        FamilySymbol sym = rToSym[articleKey].First();

                        // A symbol the row already holds is not added again.
                        if (!vm.FamilySymbolIds.Contains(sym.UniqueId))
                        {
                            vm.SetRevitInfo(sym, data.Document);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks once, then updates every row. The message sums GrossCount - ModelCountTotal over
        /// addable rows and ModelCountTotal - GrossCount over deletable rows: one row with 1 of 4
        /// modeled and one with 5 of 3 read "add 3 and remove 2".
        /// </summary>
        protected void UpdateAllRevit(IEnumerable<EquipmentViewModel> equipment)
        {
            EquipmentViewModel[] l = equipment as EquipmentViewModel[] ?? equipment.ToArray();


            string message = String.Format("This will add {1} and remove {0} item(s) from the model, proceed?",
                l.Where(vm => vm.CanDeleteFromRevit).Sum(vm => vm.ModelCountTotal - vm.GrossCount),
                l.Where(vm => vm.CanAddMissingEquipment).Sum(vm => vm.GrossCount - vm.ModelCountTotal));

            var res = DialogServiceBase.CommonDialogService.ShowMessageBox(this,
                message,
                "Warning!",
                MessageBoxButton.OKCancel, MessageBoxImage.Warning);

            // Any answer but OK leaves the model untouched.
            if (res != MessageBoxResult.OK)
            {
                return;
            }
            // Each row queues its own task and transaction, additions before deletions, so the
            // whole update is not one undo step.
            l.Where(vm => vm.CanAddMissingEquipment).ForEach(AddEquipment);

            l.Where(vm => vm.CanDeleteFromRevit).ForEach(DeleteEquipment);
        }

        /// <summary>
        /// Shows the category selector for the document of the data it is given.
        /// </summary>
        private void OpenCategoryDialog(IRevitCommandData data)
        {
            FamilyCategorySelectorViewModel vm = new FamilyCategorySelectorViewModel(data);


            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, vm);
        }
        #endregion

        #region commands

        /// <summary>
        /// Lets the user swap the unique room attribute configuration; the dialog lists space
        /// configurations when the current one is of the space type, otherwise room configurations,
        /// and the answer is read from the same list.
        /// </summary>
        public void SelectUniqueRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(
           o =>
           {
               AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();

               if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
               {
                   options.ShowSpaceAttributeConfigs = true;
               }
               else
               {
                   options.ShowRoomAttributeConfigs = true;
               }
               RevitIdelingCommandData data = new RevitIdelingCommandData(o.ActiveUIDocument.Document);

               AttributeConfigurationSelectionViewModel vm = new AttributeConfigurationSelectionViewModel(data, options);

               DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

               AttributeConfiguration selected;
               if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
               {
                   selected = vm.SpaceAttributeConfigs.SelectedConfiguration?.Configuration;
               }
               else
               {
                   selected = vm.RoomAttributeConfigs.SelectedConfiguration?.Configuration;
               }
               // A dialog closed with nothing chosen keeps the current configuration.
               if (selected != null && UniqueRoomAttributeConfiguration != selected)
               {
                   UniqueRoomAttributeConfiguration = selected;

                   OnPropertyChanged("UniqueRoomAttributeConfiguration");
               }
           }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");

        }

        /// <summary>
        /// Same flow for the standard room configuration, choosing the standard space or standard
        /// room list by the current configuration's type; no selection keeps the current one.
        /// </summary>
        public void SelectStandardRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(

                ui =>
                {
                    AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();

                    if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                    {
                        options.ShowStandardSpaceAttributeConfigs = true;
                    }
                    else
                    {
                        options.ShowStandardRoomAttributeConfigs = true;
                    }
                    RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);

                    AttributeConfigurationSelectionViewModel vm = new AttributeConfigurationSelectionViewModel(data, options);

                    DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

                    AttributeConfiguration selected;
                    if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                    {
                        selected = vm.StandardSpaceAttributeConfigs.SelectedConfiguration?.Configuration;
                    }
                    else
                    {
                        selected = vm.StandardRoomAttributeConfigs.SelectedConfiguration?.Configuration;
                    }

                    if (selected != null && StandardRoomAttributeConfiguration != selected)
                    {
                        StandardRoomAttributeConfiguration = selected;

                        OnPropertyChanged("StandardRoomAttributeConfiguration");
                    }

                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }


        /// <summary>
        /// Swaps the article attribute configuration.
        /// </summary>
        public void SelectArticleAttributeConfiguration(object param)
        {
                GaltenixRevitPlugin.EnqueueOneTimeTask(
                   ui =>
                   {
                       RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);

                       AttributeConfigurationSelectionViewModel vm = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options
                       {
                           ShowArticleAttributeConfigs = true
                       });

                       DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

                       AttributeConfigurationSelectionViewModel.AttributeConfigurationSelectionOption selected = vm.ArticleAttributeConfigs.SelectedConfiguration;

                       // With no selection the user is told that no valid configuration exists and
                       // this view model is closed.
                       if (selected == null)
                       {
                           DialogServiceBase.CommonDialogService.ShowMessageBox(this, "No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
                               "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                           Close();
                           return;
                       }

                       // Assigned and announced only when the chosen configuration differs by
                       // reference.
                       if (ArticleAttributeConfiguration != selected.Configuration)
                       {
                           ArticleAttributeConfiguration = selected.Configuration;

                           OnPropertyChanged("ArticleAttributeConfiguration");
                       }
                   }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");

        }

        /// <summary>
        /// Adds a row to galteNix. The new-article dialog runs before any task is queued, and a
        /// cancelled dialog changes nothing.
        /// </summary>
        public override void AddToGaltenix(object param)
        {
            EquipmentViewModel vm = param as EquipmentViewModel;

            // A row with no article first gets a new Galtenix article, created from the family.
            // Otherwise only its occurrence count is pushed.
            if (null == vm.Article)
            {

                NewArticleViewModel newArticleVm = new NewArticleViewModel();

                DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArticleVm);

                if (newArticleVm.DialogResult)
                {
                    GaltenixRevitPlugin.EnqueueOneTimeTask(
                    ui =>
                    {
                        RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);

                        Document doc = ui.ActiveUIDocument.Document;

                        vm.Article = (Article)global::Torvoza.Galtenix.Classes.Item.CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();

                        vm.Article.Level = newArticleVm.SelectedLevel;

                        vm.Article.Responsibility = newArticleVm.SelectedResponsibility;

                        vm.Article.Save();

                        RevitArticleSyncManager syncronizer = new RevitArticleSyncManager(ArticleAttributeConfiguration);

                        // The row's first family symbol becomes the model side of the new article.
                        FamilySymbol symbol = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());

                        RevitArticle revitArticle = new RevitArticle(symbol, data);

                        Transaction tran = new Transaction(doc);

                        tran.Start("Add FF&E item to galteNix");

                        // The key parameter is created on the symbol's category before
                        // WriteKeyData writes into it.
                        RevitUtils.CreateTypeSharedParameter(ArticleAttributeConfiguration, symbol.Category, new RevitExternalArticleAttributeManager(data), doc);

                        // When writing the key fails, the transaction is rolled back and the
                        // parameter is not kept. The article saved above stays in Galtenix.
                        if (!syncronizer.WriteKeyData(vm.Article, revitArticle, null))
                        {
                            tran.RollBack();
                            return;
                        }

                        syncronizer.SyncItemData(vm.Article, revitArticle, true, true, false);

                        // An article left without a name takes the symbol's family and type name.
                        if (String.IsNullOrEmpty(vm.Article.Name))
                        {
                            RevitFamilySymbolAndTypeNameAttributeDefinition2 nameAttributeDefinition = new RevitFamilySymbolAndTypeNameAttributeDefinition2(data.Document);

                            vm.Article.Name = nameAttributeDefinition.GetValueFrom(symbol) as string;

                            vm.Article.Save();
                        }

                        vm.SetGaltenixInfo(vm.Article);

                        // The first occurrence records the row's whole modeled count; if it cannot
                        // be added, the Revit changes are rolled back.
                        if (!vm.Occurrences.AddOccurrence((int)vm.ModelCountTotal))
                        {
                            TaskDialog.Show("FF&E Update", "Unable to add equipment to galteNix. Please check the equipment list manually");
                            tran.RollBack();
                            return;
                        }

                        tran.Commit();

                        vm.Refresh();

                        // Refreshing the default view re-applies sorting, grouping and filters now
                        // that the row has an article.
                        ICollectionView view = CollectionViewSource.GetDefaultView(Equipment);

                        view.Refresh();

                    }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
                }
            }
            else
            {
                // Existing article: only the modeled count is added as an occurrence, with no
                // Revit transaction.
                if (vm.Occurrences.AddOccurrence((int)vm.ModelCountTotal))
                {
                    vm.Refresh();
                }
                else
                {
                    TaskDialog.Show("FF&E Update", "Unable to add equipment to galteNix. Please check the equipment list manually");
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows errors that should not abort the current step, such as a temp file that could not
        /// be deleted.
        /// </summary>
        public void ReportError(string message)
        {
            MessageBox.Show(
                message,
                "Error",
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        //file progress communication
        private int progressRange = 0;
        /// <summary>
        /// Turns the byte count from a download or upload into "current of total" status text,
        /// using the total set earlier by SetProgressRange (0 until then).
        /// </summary>
        public void ProgressChanged(int progress)
        {
            ProgressText = "{0} of {1}".FormatWith(Utils.FormatByteSize(progress), Utils.FormatByteSize(progressRange));
        }

        public void SetProgressRange(int range)
        {
            progressRange = range;
        }

        /// <summary>
        /// Shows a task's status message; SetTaskFinished clears it.
        /// </summary>
        public void SetTastExecuting(string message)
        {
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            ProgressText = "";
        }
    }
}
