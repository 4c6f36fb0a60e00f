/*
 * Builds a WPF list that compares, room by room, the equipment planned in galteNix with the
 * equipment placed in the Revit model. The constructor assembles the grid columns from room and
 * article attribute groups plus fixed Revit and occurrence columns, then restores the saved column
 * layout and filters from the registry and wires the commands. Run checks the room, FF&E and
 * instance configurations and fetches galteNix rooms and Revit rooms. It matches them and queues
 * one plugin task per linked room that loads occurrences and Revit equipment and merges them into
 * Equipment. A final queued task looks for missing family symbols and refreshes command states,
 * and refresh or window close cancels any tasks still queued for this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Wpf.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ViewModel;
using System.Windows.Data;
using System.ComponentModel;
using Torvoza.Galtenix.Classes.Excel;
using System.Windows;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.MVVM;
using System.Windows.Input;
using System.Collections.Specialized;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;


namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Implements ISharedListCommandsProvider by passing inherited commands through explicit
	/// members, so per-row view models can reach the list's shared commands.
	/// </summary>
	public class ModelEquipmentListViewModel : EquipmentListViewModel<ModelEquipmentViewModel>, ISharedListCommandsProvider
	{

		/// <summary>
		/// Holds the selectable galteNix room columns; its current attributes also decide which
		/// room attributes Run fetches.
		/// </summary>
		readonly AttributeDefinitionGridListColumnBuilder roomListbuilder;
		/// <summary>
		/// Holds the selectable article columns; its current attributes are the base of the article
		/// attributes Run fetches for each room.
		/// </summary>
		readonly AttributeDefinitionGridListColumnBuilder articleListbuilder;
		public ModelEquipmentListViewModel(IRevitCommandData data, GaltenixRevitPlugin plugin, AttributeConfiguration articleAttributeConfiguration)
            :base(data, articleAttributeConfiguration)
		{
			// May be null when no room configuration is current; Run checks for that and stops
			// with a message.
			UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            
            var roomView = System.Windows.Data.CollectionViewSource.GetDefaultView(Equipment);
            // Rows are ordered by LinkSortStatus first and GaltenixArticleLable second, both
            // ascending, so rows with the same link status stay together.
            roomView.SortDescriptions.Add(new System.ComponentModel.SortDescription("LinkSortStatus", System.ComponentModel.ListSortDirection.Ascending));
            roomView.SortDescriptions.Add(new System.ComponentModel.SortDescription("GaltenixArticleLable", System.ComponentModel.ListSortDirection.Ascending));
            
			roomListbuilder = AttributeDefinitionGridListColumnBuilder.Create(CSProject.CurrentInstance.RoomBuilder);
            roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Name and Numbers"), "GaltenixRoom", "galteNix room", null);
            roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Functional Location"), "GaltenixRoom", "galteNix room", null);
            roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Areas and measurements"), "GaltenixRoom", "galteNix room", null);

            roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Groups"), "GaltenixRoom", "galteNix room", null);
            roomListbuilder.AddAvailableColumns(CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Statuses"), "GaltenixRoom", "galteNix room", null);
			
			// This collection starts with the room columns and then receives every other column;
			// it is the same instance assigned to Columns and handed to ListSaver.
			var listViewColumnDefinitions = roomListbuilder.GetColumnDefinitions();

			articleListbuilder = AttributeDefinitionGridListColumnBuilder.Create(CSProject.CurrentInstance.ArticleBuilder);

            articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity"), "Article", "galteNix FF&E", null);
            articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity data"), "Article", "galteNix FF&E", null);
            articleListbuilder.AddAvailableColumns(CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Groups"), "Article", "galteNix FF&E", null);
			// AddRangeUnique keeps an article column out when an equal definition is already
			// present from the room builder.
			listViewColumnDefinitions.AddRangeUnique(articleListbuilder.GetColumnDefinitions());
			
			listViewColumnDefinitions.Add(new GridListColumnDefinition("ModelRoomNumber", "Revit Room Number") { GroupName = "Revit Room" });
			listViewColumnDefinitions.Add(new GridListColumnDefinition("ModelRoomName", "Revit Room Name") { GroupName = "Revit Room" });
			listViewColumnDefinitions.Add(new GridListColumnDefinition("RevitFamilyLable", "Family") { GroupName = "Revit Family" });
			listViewColumnDefinitions.Add(new GridListColumnDefinition("RevitTypeLable", "Type") { GroupName = "Revit Family" });
			listViewColumnDefinitions.Add(new GridListColumnDefinition("GrossCount", "Planned", ListViewColumnDataFormat.Decimal, 40) { GroupName = "Occurrence" });

			listViewColumnDefinitions.Add(new GridListColumnDefinition("GaltenixOccurrencesComments", "Comments") { GroupName = "Occurrence", HelpText = "List of comments on the ocurrences in galteNix." });
			listViewColumnDefinitions.Add(new GridListColumnDefinition("ModelCountTotal", "Designed", ListViewColumnDataFormat.Decimal, 40) { GroupName = "Occurrence" });
			// The help text describes the value as ModelCountTotal - GrossCount, so planning 3 and
			// designing 5 would show 2.
			listViewColumnDefinitions.Add(new GridListColumnDefinition("DiffGrossModeledCount", "Difference", ListViewColumnDataFormat.Decimal, 40) { GroupName = "Occurrence", HelpText = "Difference between plan and design: ModelCountTotal - GrossCount" });
			Columns = listViewColumnDefinitions;
			
			CurrentSortColumn = listViewColumnDefinitions["ModelRoomNumber"];
			
			ModelFilters = SyncViewModel.RevitObjectFilter.All;
			ListSaver = new GridListViewRegistrySaver("EquipmentReport", CSProject.CurrentInstance);
			// Loading runs after all columns exist, so the saved layout can apply to every one of
			// them, including the fixed Revit and occurrence columns.
			ListSaver.Load(listViewColumnDefinitions);
			
			
			this.ItemFilters = ItemFilter.All;
			// Restores the item filter whose Type text equals the saved registry string; with no
			// match or no saved value it falls back to the first filter.
			SelectedItemFilter = this.ItemFilters.FirstOrDefault(f => f.Type.ToString() == Torvoza.Galtenix.Classes.Registry.ReadString(Torvoza.Galtenix.Classes.Registry.Key.ModelEquipmentItemFilter)) ?? this.ItemFilters[0];
			// Restores the Revit filter by Index, falling back to ModelFilters[2]; this first
			// assignment runs before RefreshCommand exists, which the setter's null check on the
			// old value allows for.
			SelectedModelObjectFilter = ModelFilters.FirstOrDefault(f => f.Index.ToString() == Torvoza.Galtenix.Classes.Registry.ReadString(Torvoza.Galtenix.Classes.Registry.Key.ModelEquipmentRevitFilter)) ?? ModelFilters[2];

            SelectedItems = new ObservableCollection<ModelEquipmentViewModel>();
            // Changing which rows are selected can change the multi-selection menu entries, so the
            // menu is re-read.
            SelectedItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                this.OnPropertyChanged("ContextMenuItems");
            };

            // Cancels queued tasks owned by this view model and clears the rows before queuing a
            // new Run, so rows from an earlier load are not mixed with the new one.
            this.RefreshCommand = new RevitDelegateCommand((p) =>
            {
                GaltenixRevitPlugin.CancelAllTasks(this);
                this.Equipment.Clear();
                GaltenixRevitPlugin.EnqueueOneTimeTask((o) =>
                {
                    // Run gets fresh command data built from the active document at the time the
                    // task executes.
                    Run(new Torvoza.Galtenix.Revit.Classes.RevitIdelingCommandData(o.ActiveUIDocument.Document), o.ActiveUIDocument.Selection);
                }, this, "Refreshing...");
            });
            // Kept in a variable so WindowCloseCommand can unsubscribe the same delegate; a new
            // lambda could not be removed from CloseProject.
            EventHandler loginHandler = (object sender, EventArgs args) =>
            {
                this.Close();
            };
            plugin.CloseProject += loginHandler;

            // On close, queued tasks are cancelled and the project-close subscription is removed
            // so the plugin no longer holds this view model.
            this.WindowCloseCommand = new RevitDelegateCommand(o =>
            {
                GaltenixRevitPlugin.CancelAllTasks(this);
                plugin.CloseProject -= loginHandler;
            });

            this.UpdateGaltenixSelectedItemsCommand = new RevitDelegateCommand(o =>
            {
                UpdateAllGaltenix(SelectedItems);
            });

            this.UpdateRevitSelectedItemsCommand = new RevitDelegateCommand(obj =>
            {
                // Backs the "Update Revit" entry of the multi-selection menu and runs the sync for
                // the selected rows only.
                SyncEquipment(SelectedItems, (SyncOccurrencesModes)307, "Update galteNix equipment");
            });
		}

        public DelegateCommand UpdateRevitSelectedItemsCommand { get; set; }
        public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }

        public ObservableCollection<ModelEquipmentViewModel> SelectedItems { get; set; }


		public GridListViewRegistrySaver ListSaver { get; set; }
		
		public GridListViewColumnDefinitionCollection Columns { get; set; }
		public IGridListViewColumnDefinition CurrentSortColumn { get; set; }
		
		SyncViewModel.RevitObjectFilter selectedModelObjectFilter;
		public SyncViewModel.RevitObjectFilter SelectedModelObjectFilter
		{
			get { return this.selectedModelObjectFilter; }

			set
			{
			    var oldValue = this.selectedModelObjectFilter;
				selectedModelObjectFilter = value;
				Torvoza.Galtenix.Classes.Registry.WriteString(Torvoza.Galtenix.Classes.Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());
                // The old value is null only on the first assignment, in the constructor, before
                // RefreshCommand is set; every later change reloads the list.
                if (oldValue != null)
                {
                    RefreshCommand.Execute(null);
                }
				// The registry value is written on every set, even when the same filter is chosen
				// again.
				OnPropertyChanged("SelectedModelObjectFilter");
			}
		}


		public ObservableCollection<SyncViewModel.RevitObjectFilter> ModelFilters { get; private set; }


		ModelEquipmentViewModel selected;
		/// <summary>
		/// The setter raises ContextMenuItems but not a change for Selected itself.
		/// </summary>
		public ModelEquipmentViewModel Selected
		{
			get 
			{
				return selected; 
			}
			set 
			{ 
				selected = value;
				OnPropertyChanged("ContextMenuItems");
			}
		}


		
		/// <summary>
		/// With two or more rows selected, an entry is offered only when every selected row
		/// qualifies. For example, if one of three rows can neither add missing equipment nor
		/// delete from Revit, "Update Revit" is left out. The list may end up empty. Otherwise the
		/// single Selected row's own menu is returned, and null when nothing is selected.
		/// </summary>
		public IList<ContextMenuItemViewModel> ContextMenuItems
		{
			get
			{
                var list = new List<ContextMenuItemViewModel>();

                if (SelectedItems.Count > 1)
                {
                    if (SelectedItems.All(vm => vm.CanAddMissingEquipment || vm.CanDeleteFromRevit))
                    {
                        list.Add(new ContextMenuItemViewModel("Update Revit", UpdateRevitSelectedItemsCommand));
                    }
                    if (SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix))
                    {
                        list.Add(new ContextMenuItemViewModel("Update Galtenix", UpdateGaltenixSelectedItemsCommand));
                    }
                    return list;
                }
                else if(this.selected != null)
				{
					return Selected.ContextMenuItems;
				}
				return null;
			}
		}


		
        /// <summary>
        /// Only the room fetch and matching run directly here; the per-room loading and the
        /// family-symbol check run later as queued plugin tasks.
        /// </summary>
        void Run(IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection)
		{
            // Each check below stops the load with a message before any data is fetched; room and
            // FF&E configuration must exist, and the room configuration must have its key
            // attribute, because rooms are matched to galteNix through that key.
            if (UniqueRoomAttributeConfiguration == null)
			{
                TaskDialog.Show("Invalid room configuration", "Invalid room configuration is selected. Please make sure that a valid configuration exists and is selected.");
				return;
			}
            if (ArticleAttributeConfiguration == null)
			{
                TaskDialog.Show("Invalid FF&E configuration", "Invalid FF&E configuration is selected. Please make sure that a valid configuration exists and is selected.");
				return;
			}
            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
                TaskDialog.Show("Invalid room configuration", "Key attribute to find rooms that is linked to galteNix does not exist. Please synchronize the rooms using the current configuration or change the current configuration");
				return;
			}
			if (InstanceAttributeConfiguration == null)
			{
                TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
				return;
			}
            if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                // A missing article key does not stop the load; a type shared parameter is created
                // for the article configuration instead.
                RevitUtils.CreateTypeSharedParameter(ArticleAttributeConfiguration, null, new RevitExternalArticleAttributeManager(data), data.Document);
            }
            var roomAttribs = roomListbuilder.GetCurrentAttributes();
            roomAttribs.AddRangeUnique(CSProject.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions());
            roomAttribs.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition);
            // The key and id attributes are added on top of the chosen columns and defaults, so
            // rooms can be matched even when those columns are hidden.
            roomAttribs.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("id"));
            ProgressText = "Getting rooms from galteNix...";
            var galtenixRooms = CSProject.CurrentInstance.RoomBuilder.GetItems(roomAttribs);
            
			ProgressText = "Getting rooms from Revit";

            // The selected filter's Index is cast to the filter type; the current selection is
            // passed so a selection-based filter can use it.
            var modelRooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>((SyncViewModel.RevitObjectFilter.RevitObjectFilterType)this.SelectedModelObjectFilter.Index, data, selection);
			
			var syncManager = new Torvoza.Galtenix.Revit.Classes.RevitSpatialElementSyncManager<Room>(UniqueRoomAttributeConfiguration, false);

            var result = syncManager.SyncMatch(galtenixRooms, modelRooms, data);
			
			// Only rooms linked on both sides are loaded; rooms found in just galteNix or just Revit
			// are left out of the list.
			var rooms = result.Linked;
			
			// Combines the two hide options as flags; when both are off the value is None and all
			// occurrences are loaded.
			LoadOccurrencesFilter options = (HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeIstalledOccurrences : LoadOccurrencesFilter.None) |
								(HideSubFFE ? LoadOccurrencesFilter.HideSubOccurrences : LoadOccurrencesFilter.None);
			var articleAttribs = articleListbuilder.GetCurrentAttributes();
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
			// These fixed article attributes are fetched even when their columns are hidden,
			// because the per-room merge and later checks read them.
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_id"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("name"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_func_no"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("responsibility"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("to_be_drawn"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("parent_children_ids"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("revitfamilyfile"));
			articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_permission"));
			

			var occurrenceBuilder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
			var roomOcrnAttbs = occurrenceBuilder.GetAllAttributeDefinitions().ToList();

			//The attributes to be loaded
			var occurrenceAttributesToLoad = InstanceAttributeConfiguration.AllGaltenixAttributes
						.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId))
						.IgnoreNulls()
				.Union(occurrenceBuilder.GetDefaultAttributeDefinitions())
				.ToList();
			


			rooms.Each
			(
				(room, idx) =>
				{
					
					// Each room gets its own queued task, so Revit data is read in the task from
					// the document the task receives.
					GaltenixRevitPlugin.EnqueueOneTimeTask
					(
						(o) =>
						{
							this.ProgressText = string.Format("Getting equipment, room {0}/{1}", idx, rooms.Count);
							
							var galtenixRoom = room.GaltenixItem;
							var occurrences = occurrenceBuilder.GetRoomArticleOccurrences(galtenixRoom, options, occurrenceAttributesToLoad);
							
							Document doc = o.ActiveUIDocument.Document;
							// Built from the task's active document, so the equipment lookup works
							// with that document rather than the data captured when Run started.
							Torvoza.Galtenix.Revit.Classes.RevitIdelingCommandData idlingData = new Torvoza.Galtenix.Revit.Classes.RevitIdelingCommandData(doc);
							
							var revitEquipment = GetRevitEquipment(room.ExternalElement.RevitElement, idlingData);
							
							// A null result skips this room; a room with neither Revit equipment
							// nor occurrences is skipped as well, so it adds no rows.
							if (revitEquipment == null)
							{
								return;
							}
							if (!revitEquipment.Any() && !occurrences.Any())
							{
								return; //No need to add empty lists
							}
							
							// Articles are looked up only for the equipment and occurrences of
							// this room, using the attributes gathered before the loop.
							var articles = GetGaltenixArticles(revitEquipment, occurrences, articleAttribs);
							
                            MergeEquipmentList(data, revitEquipment, occurrences, articles, galtenixRoom, room.ExternalElement.RevitElement);
                        
                        }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
				}
			);

			// Queued after the per-room tasks. It fetches every article with only its key and
			// article_id, then checks all rows for missing family symbols.
			GaltenixRevitPlugin.EnqueueOneTimeTask
			(
				(o) =>
		    {
			    Torvoza.Galtenix.Revit.Classes.RevitIdelingCommandData idlingData = new Torvoza.Galtenix.Revit.Classes.RevitIdelingCommandData(o.ActiveUIDocument.Document);
			    this.ProgressText = "Getting Revit Family symbols.";
			    var articleDbAttribs = new System.Collections.ObjectModel.Collection<Torvoza.Galtenix.Classes.Item.DbAttributeDefinition>();
			    articleDbAttribs.AddUnique(this.ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
			    articleDbAttribs.AddUnique(this.ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_id"));
			    var articles = CSProject.CurrentInstance.ArticleBuilder.GetItems(articleDbAttribs);
			    GetMissingFamilySymbols(this.Equipment.Cast<ModelEquipmentViewModel>(), articles, idlingData);
			    // Bulk commands re-check whether they can run now that rows and family data are in
			    // place; clearing ProgressText ends the progress display.
			    this.UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
			    this.UpdateAllModelCommand.RaiseCanExecuteChanged();
			    this.SyncAllDataCommand.RaiseCanExecuteChanged();
			    this.ProgressText = string.Empty;
		    }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
		}
		
		
		public override void RemoveItemFromEquipmentList(Torvoza.MVVM.ViewModelBase item)
		{
			// Removes the row from the shown list only; galteNix and the Revit model are left
			// unchanged here.
			Equipment.Remove(item);
		}

		public override void RefreshContextMenu()
		{
			this.OnPropertyChanged("ContextMenuItems");
		}

		/// <summary>
		/// The factory ignores its command data argument and gives each row this list as its owner,
		/// which the row uses for shared commands.
		/// </summary>
		public override Func<IRevitCommandData, AbstractRoom, Autodesk.Revit.DB.SpatialElement, ModelEquipmentViewModel> EquipmentVMFactory
		{
			get
			{
				return (data, room, modelRoom) => new ModelEquipmentViewModel(this, room, modelRoom);
			}
		}

        #region ISharedListCommandsProvider Members

        /// <summary>
        /// The explicit interface members below pass the inherited commands through unchanged.
        /// </summary>
        DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand
        {
            get { return this.SelectEquipmentCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand
        {
            get { return this.OpenEquipmentListInGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand
        {
            get { return this.DeleteFromGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand
        {
            get { return this.AddToGaltenixCommand; }
        }


        #endregion

        /// <summary>
        /// Always true, so updating the model is never turned off by this property.
        /// </summary>
        public bool IsUpdateModelEnabled
        {
            get { return true; }
        }
    }
}
