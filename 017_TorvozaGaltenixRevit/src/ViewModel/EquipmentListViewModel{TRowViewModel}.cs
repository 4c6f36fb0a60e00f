/*
 * Keeps a Revit equipment list whose rows are a generic TRowViewModel, and does most model and
 * galteNix updates through one synchronisation path instead of per-row add loops. SyncEquipment
 * opens a named Revit transaction and calls SyncEquipmentInTransaction, which groups the chosen
 * rows by galteNix room, pairs each room's article rows with the model instances matched to them,
 * optionally previews the changes, adds instance shared parameters to the involved categories and
 * runs SyncInstancesMethod. The add, update-model, update-galteNix and sync-all commands differ
 * only in the SyncOccurrencesModes flags they pass. Single-row actions such as delete, place,
 * link, load and save are queued as one-time Revit tasks owned by this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;
using DependencyAttribute = CsLibrary.Dependency.Dependency;
using Label = System.Windows.Controls.Label;
using SelectionMode = System.Windows.Controls.SelectionMode;
using Window = System.Windows.Window;
using System.IO;

namespace Torvoza.Galtenix.Revit.ViewModel
{
  /// <summary>
  /// Rows are TRowViewModel, constrained so they are EquipmentViewModelBase instances that can also
  /// be handled through IEquipmentViewModel; the class is the IFileProgress sink and ITaskOwner for
  /// its queued tasks.
  /// </summary>
  public abstract class EquipmentListViewModel<TRowViewModel> : Torvoza.Galtenix.ViewModel.EquipmentListViewModel, IFileProgress, ITaskOwner where TRowViewModel : EquipmentViewModelBase,IEquipmentViewModel<TRowViewModel>
	{
		#region CTOR
	  /// <summary>
	  /// The article configuration comes from the caller, the instance configuration from the
	  /// plugin for this document; SyncEquipmentInTransaction refuses to run without the latter.
	  /// </summary>
	  protected EquipmentListViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
        {
            ArticleAttributeConfiguration = articleAttributeConfiguration;
            InstanceAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(data);

            // Restores the linked-model option that LookForFamiliesInLinkedModels writes.
            lookForFamiliesInLinkedModels = Registry.ReadBoolean(Registry.Key.FFEOptionsLookInLinkedModels);

            //Commands
            SelectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectUniqueRoomAttributeConfiguration);
            SelectStandardRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectStandardRoomAttributeConfiguration);
            SelectArticleAttributeConfigurationCommand = new RevitDelegateCommand(SelectArticleAttributeConfiguration);
            AddToGaltenixCommand = new RevitDelegateCommand(AddToGaltenix);
            DeleteFromGaltenixCommand = new RevitDelegateCommand(DeleteFromGaltenix);
            ToggleOptionsCommand = new RevitDelegateCommand(ToggleOptions);
            SelectEquipmentCommand = new RevitDelegateCommand(SelectEquipment);
            OpenEquipmentListInGaltenixCommand = new RevitDelegateCommand(OpenEquipmentListInGaltenix);
            DeleteEquipmentCommand = new RevitDelegateCommand(DeleteEquipment);
            AddEquipmentCommand = new RevitDelegateCommand(p =>
            {
                var vm = (EquipmentViewModelBase)p;

                // Places missing instances and creates articles that are still missing for the one
                // row; galteNix attributes are not written back.
                this.SyncEquipment(
                    new[] { vm },
                    SyncOccurrencesModes.Instances
                    | SyncOccurrencesModes.ArticlesToCreate,
                    "Add galteNix Equipment");
            });
            LinkArticleCommand = new RevitDelegateCommand(LinkArticle);
            PlaceEquipmentCommand = new RevitDelegateCommand(PlaceEquipment);
            LoadFamilyCommand = new RevitDelegateCommand(LoadFamily);
            SaveFamilyCommand = new RevitDelegateCommand(SaveFamily);

            // Disables itself while cancelling, cancels the tasks owned by this view model, clears
            // rows and status text, then re-enables.
            CancelCommand = new RevitDelegateCommand(o =>
            {
                IsCanceling = true;
                
                CancelCommand.RaiseCanExecuteChanged();
                GaltenixRevitPlugin.CancelAllTasks(this);
                Equipment.Clear();
                ProgressText = string.Empty;
                IsCanceling = false;
                CancelCommand.RaiseCanExecuteChanged();
            }, p => !IsCanceling);

            // The category dialog needs the active document, so it opens from a queued task.
            OpenCategoryDialogCommand = new RevitDelegateCommand(o =>
                                                                 GaltenixRevitPlugin.EnqueueOneTimeTask(
                                                                   ui =>
                                                                   OpenCategoryDialog(
                                                                     new RevitIdelingCommandData(
                                                                       ui.ActiveUIDocument.Document)),
                                                                     this,
                                                                     waitingText));

			RevitVisibility = Visibility.Visible;
        }
		#endregion

		#region properties
		
	  /// <summary>
	  /// Subclasses supply the row constructor, given the command data, galteNix room and Revit
	  /// room.
	  /// </summary>
	  public abstract Func<IRevitCommandData, AbstractRoom, SpatialElement, TRowViewModel> EquipmentVMFactory { get; }
        
      /// <summary>
      /// Read by GetRevitEquipment at call time; persisted by LookForFamiliesInLinkedModels.
      /// </summary>
      private bool lookForFamiliesInLinkedModels;
        
       
        /// <summary>
        /// Configuration switched by SelectStandardRoomAttributeConfiguration; its Type decides
        /// which list that dialog shows.
        /// </summary>
        public AttributeConfiguration StandardRoomAttributeConfiguration { get; protected set; }
        
        public DelegateCommand OpenCategoryDialogCommand { get; set; }

        /// <summary>
        /// Created on first access and cached. It places missing instances and creates missing
        /// articles for the rows passing SelectedItemFilter, and is enabled when any row can add
        /// missing equipment or is a deletable article row.
        /// </summary>
        public DelegateCommand UpdateAllModelCommand
        {
            get
            {
                return updateAllModelCommand ?? (updateAllModelCommand = new RevitDelegateCommand(
                                                   o => this.SyncEquipment(
                                                     Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Condition(item)),
                                                     SyncOccurrencesModes.Instances | SyncOccurrencesModes.ArticlesToCreate,
                                                     "Update FF&E items placed in the model"),
                                                   p => (Equipment.OfType<TRowViewModel>().Any(CanBeSynchronized)
                                                        || Equipment.OfType<TRowViewModel>().Any(CanDelete))));
            }
        }

        private bool CanRunUpdateAllOccurrences(TRowViewModel item)
        {
            return SelectedItemFilter.Condition(item);
        }

        /// <summary>
        /// A row qualifies for the model update when it can add missing equipment.
        /// </summary>
        private static bool CanBeSynchronized(TRowViewModel item)
        {
            return item.CanAddMissingEquipment;
        }

        /// <summary>
        /// Only rows with a galteNix article can have their instances deleted.
        /// </summary>
        private static bool CanDelete(TRowViewModel item)
        {
			if (item.Article != null)
				// a delete function cannot be implemented for instances that are directly placed in the model
				// without having an entry in galteNix.
				return item.CanDeleteFromRevit;

			return false;
        }

        /// <summary>
        /// The flags are computed on every get, but the command is built once and keeps the flags
        /// of the first access, so a later rights change does not alter what it syncs.
        /// </summary>
        public DelegateCommand SyncAllDataCommand
        {
            get
            {
                var syncDataOptions =
	                SyncOccurrencesModes.Instances 
                  | SyncOccurrencesModes.Occurrences 
                  | SyncOccurrencesModes.ArticlesToCreate ;

                // Users whose EquipmentRights compare at or below WriteOwnerResponsible also get
                // article attributes and quantities written.
                if (CSProject.CurrentInstance.CurrentUser.EquipmentRights <= GaltenixUserEquipmentAccessType.WriteOwnerResponsible)
                {
                    // also update articles in galteNix if the user has permissions to do so.
	                syncDataOptions 
                      |= SyncOccurrencesModes.AttributesArticle 
                      | SyncOccurrencesModes.Quantity;
                }

                return syncAllDataCommand ?? (syncAllDataCommand = new RevitDelegateCommand(
                                                 o => this.SyncEquipment(Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Condition(item)),
                                                     syncDataOptions, "Synchronize equipment data with galteNix"),
                                                     p => { return Equipment.OfType<TRowViewModel>().Any(); }));
            }
        }

        public DelegateCommand AddEquipmentCommand { get; set; }

        public DelegateCommand PlaceEquipmentCommand { get; set; }

        public DelegateCommand DeleteEquipmentCommand { get; set; }

        public DelegateCommand LinkArticleCommand { get; set; }

        public DelegateCommand LoadFamilyCommand { get; set; }

        public DelegateCommand SaveFamilyCommand { get; set; }

        /// <summary>
        /// Setting the option writes it to the registry at once.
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
        #region parent overrides

        /// <summary>
        /// Lazily built command for choosing the occurrence attribute configuration used by the
        /// sync.
        /// </summary>
        public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            get
            {
              return selectInstanceAttributeConfigurationCommand ?? (
                selectInstanceAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                {
                  GaltenixRevitPlugin.EnqueueOneTimeTask(
                               ui =>
                               {
                                 var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);

                                 var acsvm = new AttributeConfigurationSelectionViewModel(data,
                                                                                          new AttributeConfigurationSelectionViewModel.Options
                                                                                          {
                                                                                            ShowOccurrenceAttributeConfigs = true
                                                                                          });
                                                                                          DialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, acsvm);
                                 var selectedConfig = acsvm.OccurrenceAttributeConfigs.SelectedConfiguration;
                                 
                                 // With no selection an error is shown and this view model closes.
                                 if (selectedConfig == null)
                                 {
                                 	// error
                                 	DialogService.ShowMessageBox(this,
																"No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
																"Error", MessageBoxButton.OK, MessageBoxImage.Hand);
									Close();
                                 	return;
                                 }
                                 
                                 // Assigned and announced only when the choice differs by
                                 // reference.
                                 if (InstanceAttributeConfiguration != selectedConfig.Configuration) {
                                 	InstanceAttributeConfiguration = selectedConfig.Configuration;
                                 	OnPropertyChanged("InstanceAttributeConfiguration");
                                 }
                               }, this, waitingText);
              })
            );
            }
        }

        /// <summary>
        /// Single-row form of UpdateAllGaltenix: pushes all galteNix-side changes for the row
        /// passed as parameter, in its own transaction.
        /// </summary>
        public override DelegateCommand UpdateGaltenixCommand
        {
            get
            {
                return updateGaltenixCommand ?? (updateGaltenixCommand =
                  new RevitDelegateCommand(delegate(object param)
                  {
                    this.SyncEquipment(
                      new[] { ((EquipmentViewModelBase)param) },
                      SyncOccurrencesModes.AllGaltenixChanges,
                      "Update FF&E items planned in galteNix");
                  }));
            }
        }

        public override string UpdateAllModelCommandLabel
        {
            get { return "Update Revit"; }
        }

        #endregion parent overrides

        /// <summary>
        /// The plugin keeps its responsibility filter under the ArticleResponsibility key with the
        /// revitplugin- prefix.
        /// </summary>
        protected override Registry.IKey RegKeyArticleResponsibility
        {
            get { return Registry.Key.ArticleResponsibility.WithPrefix("revitplugin-"); }
        }

        /// <summary>
        /// Selects the row's instances still present in the active document and, if any were
        /// selected, shows the row's Revit room; a parameter that is not a TRowViewModel makes the
        /// cast throw.
        /// </summary>
        public override void SelectEquipment(object param)
        {
            var vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                ui.ActiveUIDocument.Selection.Elements.Clear();
                var instanceIds = vm.InstanceIdsInCurrentDocument;
                var roomId = vm.RevitRoomId;
                foreach (var id in instanceIds)
                {
                    Element element = ui.ActiveUIDocument.Document.GetElement(id);
                    if (element != null)
                    {
                        ui.ActiveUIDocument.Selection.Elements.Add(element);
                    }
                }
                if (ui.ActiveUIDocument.Selection.Elements != null && ui.ActiveUIDocument.Selection.Elements.Size > 0)
                {
                    ui.ActiveUIDocument.ShowElements(ui.ActiveUIDocument.Document.GetElement(roomId));
                }
            }, this, waitingText);
        }

        /// <summary>
        /// Only rows passing SelectedItemFilter are synced.
        /// </summary>
        protected override void UpdateAllGaltenix(IEnumerable<Torvoza.Galtenix.ViewModel.EquipmentViewModel> equipment)
        {
            var syncMode = SyncOccurrencesModes.AllGaltenixChanges;
            this.SyncEquipment(
              equipment.OfType<EquipmentViewModelBase>().Where(item => SelectedItemFilter.Condition(item)),
              syncMode,
              "Update FF&E items planned in galteNix");
        }

        /// <summary>
        /// Runs one sync in a Revit transaction named by the caller; the bool returned by
        /// SyncEquipmentInTransaction is not used here.
        /// </summary>
        protected void SyncEquipment(IEnumerable<EquipmentViewModelBase> equipment, SyncOccurrencesModes syncMode, string transactionName)
        {
            RevitTaskExecutor.ExecuteInTransaction(transactionName, (IRevitCommandData data) =>
            {
                SyncEquipmentInTransaction(equipment, syncMode, data, false);
            }, this);
        }

        /// <summary>
        /// Core of every sync and must run inside a transaction. Returns false when there is no
        /// instance configuration or the preview is declined, otherwise true after the sync and a
        /// list refresh.
        /// </summary>
        private bool SyncEquipmentInTransaction(IEnumerable<EquipmentViewModelBase> equipment,
                                                SyncOccurrencesModes syncMode, IRevitCommandData data, bool skipPreview = false)
        {
          if (InstanceAttributeConfiguration == null)
          {
            // error
                DialogService.ShowMessageBox(this,
                              "No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
                              "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
          }


          // Categories of linked types and matched instances, de-duplicated by Id; each gets the
          // instance shared parameters before the sync.
          var categories = new List<Category>();

			// Query the Revit matches for each galtenix row
          var matchedInstancesPerRoom = new List<MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>>();

          // this is the galtenix model - not the linked instances model - so we need the galtenix room attributes
			foreach (var items in equipment.Where(row => row.GaltenixRoom != null && row.RevitRoomId != null).GroupBy(row => row.GaltenixRoom.Id))
			{
			  // All rows in the group share one galteNix room, so the first row's Revit room is used
			  // for the whole group. Rooms whose element is not a SpatialElement are skipped
			  // entirely.
			  var roomItem = data.Document.GetElement(items.First().RevitRoomId);
			  if (roomItem is SpatialElement)
			  {
				  // Each room enters the sync marked Unmatched.
				  var roomElement = new LinkedItemBase<RevitSpatialElement, AbstractRoom>
					  {
						  GaltenixItem = items.First().GaltenixRoom,
						  State = LinkedItemStates.Unmatched,
						  ExternalElement = new RevitSpatialElement((SpatialElement) roomItem, data)
					  };

                    var matchedInstances = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();

                    #region Instances

                    // Rows with an article and at least one symbol here, grouped by article id.
                    foreach (var rowsOfArticle in items.Where(row => row.Article != null && row.FamilySymbolIdsInCurrentDocument != null && row.FamilySymbolIdsInCurrentDocument.Any())
                        .GroupBy(row => row.Article.Id))
                    {
                        // The first symbol of the group's first row stands for the article; a
                        // group whose id does not resolve to a FamilySymbol is skipped.
                        var article = data.Document.GetElement(rowsOfArticle.First().FamilySymbolIdsInCurrentDocument.First()) as FamilySymbol;
                        if (article != null)
                        {
                            if (categories.All(category => category.Id != article.Category.Id))
                            {
                                categories.Add(article.Category);
                            }

                            // One linked article object is shared by every row of the group.
                            var revitArticle = new LinkedItemBase<RevitArticle, Article>
                            {
                                GaltenixItem = rowsOfArticle.First().Article,
                                State = LinkedItemStates.Unmatched,
                                ExternalElement = new RevitArticle(article, data)
                            };

                            //while it is strange that we create an article for each row, it is important
							//because each row have different values for other attributes, like `level` or room, etc
                            foreach (var occurrence in rowsOfArticle)
                            {
                                // Each row resolves its own matched instances with the instance
                                // configuration, and their types' categories join the list.
                                var instances = occurrence.GetMatchedInstances(data, InstanceAttributeConfiguration);
                                matchedInstances.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(revitArticle, instances));

                                var categoriesToAdd = instances.MatchedInstances.Select(instance => instance.RevitElement.Symbol.Category)
                                   .Where(
                                        newCategory =>
                                        categories.All(category => category.Id != newCategory.Id)).ToList();

                                categories.AddRange(categoriesToAdd);
                            }
                        }
                    }

                    //there is an intersting edge-case. Because a row can have several articles - while revit only allows one family
                    //it can happen that a familysymbol is used with different attributes on the rows.
                    //the way revit synch is implemented this means that different instances are mapped to a revit-family-type, that
                    //is used for several galtenix-articles

                    var unmatcheds = new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(matchedInstances);

					// end of instances

                    // instances found in the model but not mentioned in the equipment 
                    IEnumerable<Torvoza.Galtenix.Addins.Classes.InstancesGroupedByArticle<RevitInstance, RevitArticle>> instancesOfUnmatchedArticles;
                    // Instances of model types that have no article in galteNix are only gathered
                    // when InstancesNoMatch is requested; otherwise the sequence stays empty.
                    if (!syncMode.HasFlag(SyncOccurrencesModes.InstancesNoMatch))
                    {
                        instancesOfUnmatchedArticles = Enumerable.Empty<Torvoza.Galtenix.Addins.Classes.InstancesGroupedByArticle<RevitInstance, RevitArticle>>();
                    }
                    else
                    {
                        // Model-only rows (no article) contribute their instances grouped by type.
                        var instancesOfAllowedArticlesInRoom = items.Where(row => row.Article == null);
                        instancesOfUnmatchedArticles = instancesOfAllowedArticlesInRoom.SelectMany(row => { return GroupInstancesByArticle(row, data); });
                        
                    }
                    unmatcheds.InstancesOfUnmatchedArticles = instancesOfUnmatchedArticles;

                    #endregion

                    // With ArticlesNoMatch, article rows that have no symbol ids and are marked
                    // ToBeDrawn contribute their occurrences, grouped per article; rows with null
                    // occurrence data add nothing.
                    unmatcheds.OccurrencesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.ArticlesNoMatch)
                        ? items.Where(row => row.FamilySymbolIds == null || !row.FamilySymbolIds.Any())
                            .Where(row => row.Article != null).Where(row => row.ToBeDrawn).GroupBy(row => row.Article)
                            .Select(groupOfOccurrences => new OccurrencesGroupedByArticle(groupOfOccurrences.Key
                                                                             ,
                                                                                          groupOfOccurrences.Where(
                                                                                              rowVM => rowVM.Occurrences != null && rowVM.Occurrences.Occurrences != null)
                                                                                              .SelectMany(
                                                                                                  rowVM =>
                                                                                                  rowVM.Occurrences.Occurrences)
                                                                             ))
                        : Enumerable.Empty<OccurrencesGroupedByArticle>();

                    // A room is handed to the sync only when it has matched articles, model-only
                    // instances or unplaced occurrences.
                    if (unmatcheds.MatchedArticlesContent.Any()
                        || unmatcheds.InstancesOfUnmatchedArticles.Any()
                        || unmatcheds.OccurrencesOfUnmatchedArticles.Any())
                    {
                        matchedInstancesPerRoom.Add(
                         new MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>(
                           roomElement, unmatcheds));
                    }
				}
			}

          // AddToGaltenix skips the preview only when it has just created the article, because the
          // user has already confirmed the new-article dialog.
          if (!skipPreview)
          {
            // Preview always also to show, what would be added
            GeneralSyncInstancesPreview preview = new GeneralSyncInstancesPreview(syncMode);
            // For each room the preview gets the matched content plus the number of unmatched
            // instances and the unmatched occurrences.
            foreach (MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement> foundMatches in matchedInstancesPerRoom)
            {
              foundMatches.MatchedArticlesContent.ForEach(preview.Add);

              SimpleMatchedAggregatedOccurrence bb = new SimpleMatchedAggregatedOccurrence
              {
                UnmatchedInstances = foundMatches.InstancesOfUnmatchedArticles.SelectMany(groupOfInstances => groupOfInstances).Count(),
                UnmatchedOccurrences = foundMatches.OccurrencesOfUnmatchedArticles.SelectMany(groupOfOccurrences => groupOfOccurrences)
              };
              preview.Add(bb);

            }
            // The question is asked only when a change is expected. Its caption follows the flags,
            // Occurrences checked first: SyncAllDataCommand, which sets both Occurrences and
            // Instances, is captioned Update galteNix.
            if (preview.IsChangeExpected)
            {
              string label;
              if (syncMode.HasFlag(SyncOccurrencesModes.Occurrences))
              {
                label = "Update galteNix";
              }
              else if (syncMode.HasFlag(SyncOccurrencesModes.Instances))
              {
                label = "Update Model";
              }
              else
              {
                label = "Synchronize";
              }

				// The message is the preview's text followed by the question.
				MessageBoxResult mbr = DialogService.ShowMessageBox(this, "{0} Proceed?".FormatWith(preview),
				                                                    label, MessageBoxButton.YesNo,
				                                                    MessageBoxImage.Exclamation);
				// Any answer other than Yes aborts, and the false return tells AddToGaltenix to roll
				// back.
				if (mbr != MessageBoxResult.Yes) return false;
            }
          }
          // assert for all categories that they contain all instance attribute params of the current attribute configuration
          categories.ForEach(
            c => RevitUtilsExtensions.CreateInstanceSharedParameters(this.InstanceAttributeConfiguration, c, data.Document));

          // The synchroniser works with the instance configuration chosen for this list.
          var instanceSyncManager = new InstanceSyncManager(InstanceAttributeConfiguration);
          var compute = new SyncInstancesMethod(instanceSyncManager, data);

					// Article and room configurations are read from the plugin at this moment; the
					// hide flags come from the view.
					var syncOptions = new SyncOptions(syncMode)
					                  	{
					                  		SelectedInstanceConfig = InstanceAttributeConfiguration,
					                  		SelectedArticleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data),
					                  		SelectedRoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data),
											HideNotToBeModeled = HideNotToBeModeled,
											HideSubFFE = HideSubFFE
					                  	};
          var result = compute.Synchronize(syncOptions, matchedInstancesPerRoom);
          
							// The list is reloaded after the sync; a result window opens only when
							// the sync produced notes.
							RefreshCommand.Execute(null);
							if (!String.IsNullOrWhiteSpace(result.ResultNotes)) {
							var rw = new SyncResultWindow();
							rw.ShowSyncInstancesResult(result.GeneralNote, result.ResultNotes);
						}
						return true;
        }

        # endregion

		#region Revit integration

        /// <summary>
        /// Groups the instances of a row by their family symbol.
        /// </summary>
        private IEnumerable<InstancesGroupedByArticle<RevitInstance, RevitArticle>> GroupInstancesByArticle(EquipmentViewModelBase rowVM, IRevitCommandData data)
        {
          // A null row or one without instance ids yields an empty sequence. Otherwise ids that do
          // not resolve to a FamilyInstance are dropped, the rest grouped by type UniqueId, and
          // each group paired with a single RevitArticle for that type.
          if (rowVM == null || rowVM.InstanceIdsInCurrentDocument == null)
          {
            return Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>();
          }

          return
            rowVM.InstanceIdsInCurrentDocument.Select(data.Document.GetElement).OfType<FamilyInstance>().Select(item => new RevitInstance(item, data)).
              GroupBy(instance => instance.RevitElement.Symbol, new FamilySymbolByUniqueIdComparer()).
              Select(groupOfInstances => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { new RevitArticle(groupOfInstances.Key, data) }, groupOfInstances));
        }


        /// <summary>
        /// Deletes surplus instances of a row in one transaction: min(ModelCountTotal - GrossCount,
        /// ModelCountCurrentModel) of them, from the start of its ids; 6 modeled, 4 planned and 1
        /// in this document deletes 1.
        /// </summary>
        public void DeleteEquipment(object param)
        {
            var vm = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(obj =>
            {
                Document doc = obj.ActiveUIDocument.Document;

                long maxCount = Math.Min(vm.ModelCountTotal - vm.GrossCount, vm.ModelCountCurrentModel);
                // Copied before the loop so indexing is unaffected by DeleteInstance.
                var instanceIds = vm.InstanceIdsInCurrentDocument.ToList();
                var transaction = RevitUtils.InitializeTransaction(doc, "Delete galteNix Equipment");
                transaction.Start();
                for (int i = 0; i < maxCount; i++)
                {
                    Element element = doc.GetElement(instanceIds[i]);
                    if (element == null)
                    {
                        // Unresolvable ids are reported and skipped without another id taking
                        // their place.
                        MessageBox.Show("Unable to find element {0}".FormatWith(instanceIds[i]));
                        continue;
                    }
                    ICollection<ElementId> deletedIds;
                    try
                    {
                        // A failed delete is reported and the loop moves on to the next id.
                        deletedIds = doc.Delete(element.Id);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "Unable to delete element");
                        continue;
                    }
                    if (deletedIds != null && deletedIds.Count > 0)
                    {
                        // could be that not only the element itself is deleted, but also others.
                        vm.DeleteInstance(instanceIds[i]);
                    }
                }
                // Only a committed transaction removes the row (when nothing is left modeled) or
                // refreshes it, and re-evaluates the update-all button.
                if (RevitUtils.CommitWithChecks(transaction, doc) == TransactionStatus.Committed)
                {
                    if (vm.ModelCountTotal == 0)
                    {
                        RemoveItemFromEquipmentList(vm);
                    }
                    else
                    {
                        vm.Refresh();
                    }
                    UpdateAllModelCommand.RaiseCanExecuteChanged();
                }
            }, this, waitingText);
        }

        /// <summary>
        /// Used to PLACE an affected model-element
        /// </summary>
		/// <param name="param">TRowViewModel</param>
        public void PlaceEquipment(object param)
        {
            // The task ends early unless a plan view is active and the row has a type in this
            // document.
            var vm = param as TRowViewModel;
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

                FamilySymbol familySymbol;
                // With several types the user picks one; a null pick skips placement but the list
                // is still refreshed.
                if (vm.FamilySymbolIdsInCurrentDocument.Count() > 1) {
                    var symbols = vm.FamilySymbolIdsInCurrentDocument.Select(id => (FamilySymbol)doc.GetElement(id)).ToList();

                	familySymbol = Torvoza.Galtenix.View.SelectorDialog.Show("Choose wich symbol to place", symbols, "Name");
                } else {
                    familySymbol =
                        (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());
                }

                if (familySymbol != null)
                {
                    // exceptions because of unique base point and such
                    try
                    {
                        ui.ActiveUIDocument.PromptForFamilyInstancePlacement(familySymbol);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                // Reloads the list so instances the user placed show up in the rows.
                RefreshCommand.Execute(null);
}, this, "Place equipment in view and press ESC to end");
        }

        /// <summary>
        /// Links galteNix-Article to RevitSymbol via the id
        /// </summary>
        /// <param name="param"></param>
        public void LinkArticle(object param)
        {
            // The dialog is built with the current article configuration; it preselects the row's
            // article, or else the dialog entry matching the row's first type by element id.
            var occ = param as TRowViewModel;
              
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var syncVM = new ArticleSyncViewModel(data, ArticleAttributeConfiguration);

				try {
					if (occ.Article != null)
					{
						syncVM.SelectedArticleId = occ.Article.Id;
					}
					else if (occ.FamilySymbolIdsInCurrentDocument.Any())
					{
						var symbol =
							ui.ActiveUIDocument.Document.GetElement(occ.FamilySymbolIdsInCurrentDocument.First()) as
							FamilySymbol;

						if (symbol != null)
							syncVM.SelectedFamilySymbol =
								syncVM.FamilySymbols.FirstOrDefault(s => s.Symbol.Id == symbol.Id);
					}

					var wnd = new ArticleSyncWindow {LoadedCommand = syncVM.LoadedCommand};
					wnd.ShowModalDialog(syncVM);
				} finally {
					// The dialog view model is disposed even when showing the dialog throws; the
					// refresh after it runs only when it does not.
					if (syncVM != null) syncVM.Dispose();
				}
				RefreshCommand.Execute(null);
            },
            this, "Linking...");
        }

        /// <summary>
        /// Load a Revit Family by the articleId coming from the current row
        /// </summary>
        public void LoadFamily(object param)
        {
            // The row must have an article; its family is downloaded on the calling thread with
            // progress reported to this view model.
            var occ = (TRowViewModel)param;          
            var article = occ.Article;
                
            ProgressText = "Starting download..";
            string filename;
            // Only a successful download queues loading the file into the active document,
            // deleting it and refreshing.
            if (article.DownloadFamilyFile(Utils.GetdPrisatraTempPath(), out filename, this))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var doc = ui.ActiveUIDocument.Document;
                    FamilyFileManager.LoadFamily(new RevitIdelingCommandData(doc), filename, article, ArticleAttributeConfiguration);
                    System.IO.File.Delete(filename);

                    RefreshCommand.Execute(null);}, this, waitingText);
            }
            // Cleared as soon as the task is queued, not when loading ends.
            ProgressText = string.Empty;
        }
        
        /// <summary>
        /// Open an Revit family wich was loaded into the document initially, edit it, and load it 
        /// back to the database as a new Revision
        /// </summary>
        /// <param name="param"></param>
        public void SaveFamily(object param)
        {
            var occ = (TRowViewModel)param;
            
            // A row with no types throws before anything is queued.
            if (!occ.FamilySymbolIdsInCurrentDocument.Any())
            {
                throw new ApplicationException("There are no corresponding family symbols in current document.");
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
				var doc = ui.ActiveUIDocument.Document;

                var family = ((FamilySymbol)doc.GetElement(occ.FamilySymbolIdsInCurrentDocument.First())).Family;
                // A non-editable family ends the task without refreshing.
                if (!family.IsEditable) return;

                try
                {
	                // EditFamily opens a separate family document; it is saved to a temporary .rfa
	                // and closed before the upload.
	                var familyDocument = doc.EditFamily(family);
	                var fileName = Utils.TempFile("rfa");
	                familyDocument.SaveAs(fileName);
	                familyDocument.Close();
	                occ.Article.UploadFamilyFile(fileName, family.Name, this);
	                try
	                {
	                    File.Delete(fileName);
	                }
	                catch (IOException e)
	                {
	                    // A temp file left behind is only reported.
	                    ReportError(e.Message);
	                }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                {
					
					// Viewer-mode refusals, recognised by their exact message, become a
					// GaltenixException; other InvalidOperationExceptions propagate.
					if (e.Message == "Saving is not allowed in the current application mode.")
					{
						throw new GaltenixException("Unable to save families in Viewer mode", e);
					}
					throw;
                }
              
                RefreshCommand.Execute(null);
            }, this, "Saving Family...");
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Returns all FamilySymbols in the relevant categories that are within the current room.
        /// </summary>
        protected IEnumerable<RevitEquipmentListEntry> GetRevitEquipment(SpatialElement room, IRevitCommandData data)
        {
            // Returns null when TryGetFamilyInstances fails for the room.
            IList<Category> categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
            // get instances in current model
            IEnumerable<FamilyInstance> relevantFamilyInstances;
            if (!room.TryGetFamilyInstances(categories, out relevantFamilyInstances))
            {
                return null;
            }
            // get instances in linked models
            if (lookForFamiliesInLinkedModels)
            {
              // Every placement of every linked document is queried against the room with that
              // placement's transform and appended lazily.
              IEnumerable<LinkedModelData> linkedDocs = LinkedModelsManager.GetAllLinkedDocumentInstances(data);
              foreach (LinkedModelData linkedDoc in linkedDocs)
              {
                  IList<Category> linkedModelCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(linkedDoc.Document);
                  foreach (LinkedModelInstanceData instance in linkedDoc.Instances)
                  {
                      relevantFamilyInstances = relevantFamilyInstances.Concat(
                        RevitUtils.FamilyInstances(room, linkedModelCategories, linkedDoc.Document, instance.LinkTransform));
                  }
              }
            }
            // group all instances by their type
            IEqualityComparer<FamilySymbol> comparerFamilySymbol = new ElementTypeComparer(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);
            // Grouping uses ElementTypeComparer on the external key definition, one entry per
            // group; the sequence is deferred and builds new entries on each enumeration.
            return relevantFamilyInstances.GroupBy(i => i.Symbol, comparerFamilySymbol).Select(g =>
                new RevitEquipmentListEntry { 
                  FamilySymbol = g.Key, 
                  Instances = g.ToList() 
                });
        }

        /// <summary>
        /// A model type and the instances grouped under it in the room.
        /// </summary>
        protected class RevitEquipmentListEntry
        {
          public FamilySymbol FamilySymbol { get; set; }
          public IEnumerable<FamilyInstance> Instances { get; set; }
        }

        protected IEnumerable<Article> GetGaltenixArticles(IEnumerable<RevitEquipmentListEntry> modelEquipment,
                                                         IEnumerable<RoomArticleOccurrence> occurrences,
                                                         List<DbAttributeDefinition> attributeDefinitions)
        {
          // Takes one key value per model type, in the same order as modelEquipment, and looks up
          // the matching galteNix articles.
          IEnumerable<object> identifyingAttributes = modelEquipment
            .Select(element => RevitUtils.GetElementValue(element.FamilySymbol.Document, element.FamilySymbol, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));
          return base.GetGaltenixArticles(identifyingAttributes, occurrences, attributeDefinitions);
        }

        #endregion

        /// <summary>
        /// Shows the category selector for the given document.
        /// </summary>
        private void OpenCategoryDialog(IRevitCommandData data)
        {
          FamilyCategorySelectorViewModel viewmodel = new FamilyCategorySelectorViewModel(data);
          DialogService.ShowDialog<MultipleSelectorWindow>(this, viewmodel);
        }

        /// <summary>
        /// Switches the unique room configuration; the dialog lists space or room configurations
        /// according to the current configuration's type, and the answer is read from that same
        /// list.
        /// </summary>
        public void SelectUniqueRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication o)
            {
                AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();
                if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
                    options.ShowSpaceAttributeConfigs = true;
                else
                    options.ShowRoomAttributeConfigs = true;
                
                RevitIdelingCommandData data = new RevitIdelingCommandData(o.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel viewmodel = new AttributeConfigurationSelectionViewModel(data, options);
                DialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewmodel);
                
                AttributeConfiguration ac;
                if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
                	ac = viewmodel.SpaceAttributeConfigs.SelectedConfiguration?.Configuration;
                else
                	ac = viewmodel.RoomAttributeConfigs.SelectedConfiguration?.Configuration;
                
                // A dialog closed with nothing chosen leaves the current configuration as it is.
                if (ac != null && UniqueRoomAttributeConfiguration != ac)
                {
                	UniqueRoomAttributeConfiguration = ac;
                	OnPropertyChanged("UniqueRoomAttributeConfiguration");
                }
            }, this, waitingText);
        }

        /// <summary>
        /// Switches the standard room configuration, choosing the standard space or standard room
        /// list by the current type; no selection keeps the current one.
        /// </summary>
        public void SelectStandardRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication ui)
            {
                AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();
                if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                    options.ShowStandardSpaceAttributeConfigs = true;
                else
                    options.ShowStandardRoomAttributeConfigs = true;

                RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel viewmodel = new AttributeConfigurationSelectionViewModel(data, options);
                DialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewmodel);

                AttributeConfiguration ac;
                if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                    ac = viewmodel.StandardSpaceAttributeConfigs.SelectedConfiguration?.Configuration;
                else
                    ac = viewmodel.StandardRoomAttributeConfigs.SelectedConfiguration?.Configuration;
                    
                if (ac != null && StandardRoomAttributeConfiguration != ac)
                {
                    StandardRoomAttributeConfiguration = ac;
                    OnPropertyChanged("StandardRoomAttributeConfiguration");
                }
            }, this, waitingText);
        }

        /// <summary>
        /// Switches the article configuration.
        /// </summary>
        public void SelectArticleAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication ui)
            {
                RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel viewmodel =
                  new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options
                  {
                    ShowArticleAttributeConfigs = true
                  });
                DialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, viewmodel);

								var selectedConfig = viewmodel.ArticleAttributeConfigs.SelectedConfiguration;
                                 
								// With no selection the error is reported and this view model
								// closes.
								if (selectedConfig == null) {
                                 	// error
                                 	DialogService.ShowMessageBox(this,
																"No valid attribute configuration found! Please make sure that at least one valid configuration exists.",
																"Error", MessageBoxButton.OK, MessageBoxImage.Hand);
									Close();
                                 	return;
                                 }
                                 
                                 // Assigned and announced only when the choice differs by
                                 // reference.
                                 if (ArticleAttributeConfiguration != selectedConfig.Configuration) {
                                 	ArticleAttributeConfiguration = selectedConfig.Configuration;
                                 	OnPropertyChanged("ArticleAttributeConfiguration");
                                 }
            }, this, waitingText);
        }

        /// <summary>
        /// Adds a row to galteNix inside one transaction. A row without an article first gets one
        /// from the new-article dialog, with the key written on its type; a sync then creates
        /// missing instances, updates associated ones and writes galteNix occurrences.
        /// </summary>
        public override void AddToGaltenix(object param)
        {
            TRowViewModel vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(delegate(UIApplication ui)
            {
                RevitIdelingCommandData data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                Document doc = ui.ActiveUIDocument.Document;
                
                RevitTaskExecutor.ExecuteInTransaction("Add FF&E item to galteNix", delegate(Autodesk.Revit.DB.Transaction transaction)
                {
                  // Passed as skipPreview, so a freshly created article is synced without the
                  // preview question.
                  bool articleCreated = false;

                  // A row without an article gets a new one from the dialog; cancelling rolls the
                  // transaction back and leaves galteNix unchanged.
                  if (vm.Article == null)
                  {
                            articleCreated = true;
                      #region new article form
                    NewArticleViewModel newArticle = new NewArticleViewModel();
                    DialogService.ShowDialog<NewArticleView>(this, newArticle);
                    if (newArticle.DialogResult)
                    {
                      vm.Article = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
                      vm.Article.Level = newArticle.SelectedLevel;
                      vm.Article.Responsibility = newArticle.SelectedResponsibility;
                      vm.Article.Save();

                      // write key data on revit family
                      RevitArticleSyncManager syncer = new RevitArticleSyncManager(ArticleAttributeConfiguration);
                      // The row's first type becomes the model side of the new article.
                      FamilySymbol familyType = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());
                      RevitArticle revitArticle = new RevitArticle(familyType, data);
                      // The type parameter must exist on the category before WriteKeyData can
                      // store the key.
                      RevitUtils.CreateTypeSharedParameter(ArticleAttributeConfiguration, familyType.Category, new RevitExternalArticleAttributeManager(data), doc);
                      
                      // If the key cannot be written, the transaction is rolled back; the article
                      // already saved to galteNix stays there.
                      if (!syncer.WriteKeyData(vm.Article, revitArticle, null))
                      {
                        transaction.RollBack();
                        return;
                      }
                      syncer.SyncItemData(vm.Article, revitArticle, true, true, false);

                      // the name did not exists, so we create it now
                      if (string.IsNullOrEmpty(vm.Article.Name))
                      {
                        var nameDefinition = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document);
                        vm.Article.Name = nameDefinition.GetValueFrom(familyType) as string;
                        vm.Article.Save();
                      }
                      
                      // The row now carries the article with no occurrences; the sync below runs
                      // with UpdateGaltenixOccurrences.
                      vm.SetGaltenixInfo(vm.Article, null);
                    }
                    else
                    {
                      transaction.RollBack();
                      return;
                    }
                            #endregion
                        }
                  // A declined or failed sync rolls back the Revit changes and refreshes the list;
                  // galteNix writes made earlier are not undone.
                  if (
                    !this.SyncEquipmentInTransaction(new[] { vm }, SyncOccurrencesModes.LookInUnclosedArticles
                                                                   | SyncOccurrencesModes.CreateMissingInstances
                                                                   | SyncOccurrencesModes.UpdateAssociatedInstances
                                                                   | SyncOccurrencesModes.UpdateGaltenixOccurrences, data, articleCreated))
                  {
                    transaction.RollBack();
                    RefreshCommand.Execute(null);
                  }


                }, data);

            }, this, waitingText);
        }

        public void ReportError(string message)
        {
            // Shows errors that should not abort the current step, such as a temp file that could
            // not be deleted.
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Turns the byte count from a download or upload into "current of total" status text.
        /// </summary>
        public void ProgressChanged(int progress)
        {
            ProgressText = "{0} of {1}".FormatWith(Utils.FormatByteSize(progress), Utils.FormatByteSize(progressRange));
        }

        /// <summary>
        /// Total size set by SetProgressRange; 0 until a download or upload sets it.
        /// </summary>
        private int progressRange;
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

        /// <summary>
        /// Treats two symbols as equal when their UniqueId matches, so instances of one type group
        /// together even when their FamilySymbol objects differ; two nulls are equal and a null
        /// hashes to -1.
        /// </summary>
        private class FamilySymbolByUniqueIdComparer : IEqualityComparer<FamilySymbol>
        {
          public bool Equals(FamilySymbol x, FamilySymbol y)
          {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(null, x)) return false;
            if (ReferenceEquals(null, y)) return false;

            return x.UniqueId.Equals(y.UniqueId);
          }

          public int GetHashCode(FamilySymbol obj)
          {
            if (ReferenceEquals(null, obj)) return -1;
            return obj.UniqueId.GetHashCode();
          }
        }

        /// <summary>
        /// Status text for queued tasks that wait on Revit.
        /// </summary>
        private const string waitingText = "Waiting for Revit...\nMove the mouse or select something if this hangs";
        /// <summary>
        /// Backing fields for the commands created on first access.
        /// </summary>
        private DelegateCommand updateAllModelCommand;
        private DelegateCommand syncAllDataCommand;
        private DelegateCommand selectInstanceAttributeConfigurationCommand;
        private DelegateCommand updateGaltenixCommand;
	}
}
