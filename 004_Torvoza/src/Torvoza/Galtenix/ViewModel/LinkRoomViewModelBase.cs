/*
 * A WPF view model base for linking a model element to a room, room template or room level stored
 * in the database. The constructor loads the project's room levels into a tree under one project
 * root node and restores the last filter text, filter field, level and update flag from the
 * registry. RefreshDbItemList combines the search text, the selected level or project and an
 * optional model filter into one DbFilter, queries rooms, and hides rooms already placed in the
 * model. Closing the window writes that state back to the registry. The new-item paths persist a
 * room, template or level and then hand it to the subclass's LinkRoom(true); subclasses also
 * supply unlinking and list refreshing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddIns.Frontend.WPF.Common;
using Desktop.Common.Registry;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Domain;
using Integration.Concepts;
using Domain.Services;
using Languages;
using Torvoza.Galtenix.View;
using IProject = Domain.IProject;

namespace Torvoza.Galtenix.ViewModel
{
    using Language = Languages.Language;
    using Room = Domain.Room;
    using RoomLevel = Domain.RoomLevel;
    using DbFilter = Infrastructure.ORM.DbFilter;
    public abstract class LinkRoomViewModelBase : LinkViewModelBase
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        private readonly IColumnBuilder<Room> roomColumnBuilder;
        private readonly IUserPermission user;

        /// <summary>
        /// Tab indexes compared with selectedPage; they decide which item NewItem creates and which
        /// attribute configuration name AttributeConfigurationName reports.
        /// </summary>
        protected const int RoomTab = 0;
        protected const int TemplatesTab = 1;
        protected const int LevelsTab = 2;

        /// <summary>
        /// Starts as None; only Area changes behaviour here: it stops room list refreshes and lets
        /// linking run with a level selected instead of an item.
        /// </summary>
        private SelectedObjectTypes selectedObjectType;
        /// <summary>
        /// Backing index for SelectedTab; it starts on RoomTab and is assigned directly, so the
        /// SelectedTab setter's refresh does not run at construction.
        /// </summary>
        private int selectedPage = 0;

        #region Constructor

        protected LinkRoomViewModelBase(
            ISqlExecuter sqlExecuter,
            IProject project,
            IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory,
            IUserPermission user)
        {
            this.sqlExecuter = sqlExecuter;
            this.project = project;

            roomColumnBuilder = roomColumnBuilderFactory.Create();
            this.RoomTemplateColumnBuilder = roomTemplateColumnBuilderFactory.Create();
            this.user = user;
            this.selectedObjectType = SelectedObjectTypes.None;

            // Restores the last search text and filter field; if the stored field id matches no
            // searchable attribute, FirstOrDefault leaves the filter attribute null.
            DbItemsFilter = Registry.ReadString(Registry.Key.GaltenixRoomFilter);
            SearcheableAttributes = GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
            SelectedDbItemsFilterAttribute = SearcheableAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(Registry.Key.GaltenixRoomFilterField));
            // Raised explicitly so bindings pick up the values restored during construction.
            OnPropertyChanged("SelectedDbItemsFilterAttribute");
            OnPropertyChanged("SearcheableAttributes");

            // Linking an existing selection passes false; only the new-item paths below call
            // LinkRoom(true).
            LinkCommand = new DelegateCommand(o => LinkRoom(false), SelectRoomCanExecute);
            UnlinkCommand = new DelegateCommand(UnlinkRoom, UnlinkRoomCanExecute);
            RefreshDbItemsCommand = new DelegateCommand(RefreshRoomSearch);
            ViewModelCloseCommand = new DelegateCommand(o => Close());
            WindowCloseCommand = new DelegateCommand(o => HandleWindowClosing(o));
            BuildDbItemsOnSelectedLevelCommand = new DelegateCommand(o => RefreshDbItemList());
            ReBuildTemplatesCommand = new DelegateCommand(o => RefreshTemplateList());
            NewCommand = new DelegateCommand(o => NewItem(), NewCommandCanExecute);

            // Only Write rights enable editing and honour the stored update preference. For other
            // users the flag is forced to false, and HandleWindowClosing then writes that false
            // back to the registry.
            if (this.user.RoomRights == PermissionLevel.Write)
            {
                UserHasGaltenixWriteAccess = true;
                UpdateGaltenixData = Registry.ReadBoolean(Registry.Key.UpdateRoomWhenLink);
            }
            else
            {
                UserHasGaltenixWriteAccess = false;
                UpdateGaltenixData = false;
            }

            // Loads every RoomLevel whose ProjectId equals the current project's id.
            var levels = new DbItemBuilderFactory(this.sqlExecuter, this.project, DbItemMapperFactory.Instance).Get<RoomLevel>()
                .Filter(f => f.Where(x => x.ProjectId).IsEqualTo(this.project.Id))
                .Get();

            // Keyed by level id so the second pass can find parents; Dictionary.Add throws if two
            // levels share an id.
            var levelVms = new Dictionary<int, RoomLevelViewModel>();
            levels.ForEach(l => levelVms.Add(l.Id, new RoomLevelViewModel(l)));

            // Parents are wired in a separate pass because a child may be loaded before its
            // parent. A ParentId that is not among the loaded levels leaves that level unattached
            // here.
            foreach (var l in levels)
            {
                if (l.ParentId != null)
                {
                    if (levelVms.ContainsKey((int)l.ParentId))
                    {
                        levelVms[(int)l.ParentId].AddChild(levelVms[l.Id]);
                    }
                }
            }

            var topLevel = new ProjectLevelViewModel { IsExpanded = true };
            // Every level whose Parent is still null becomes a child of the single expanded
            // project root node.
            levelVms.Where(vm => vm.Value.Parent == null).ForEach(vm => topLevel.AddChild(vm.Value));

            Levels = new ObservableCollection<TreeViewItemViewModel>
            {
                topLevel
            };

            // HandleWindowClosing stores 0 when no level was selected, so 0, or an id of a level
            // that no longer exists, falls back to the project root.
            int lastLevelId = Registry.ReadInt(Registry.Key.GaltenixLinkRoomLastLevel);
            if (lastLevelId > 0 && levelVms.ContainsKey(lastLevelId))
            {
                levelVms[lastLevelId].IsExpanded = true;
                SelectedLevel = levelVms[lastLevelId];
            }
            else
            {
                SelectedLevel = topLevel;
            }

            // Default widths for the room grid. Both grids use the same "LinkRoomWindow" column
            // manager key.
            roomColumnBuilder.SetDefaultColumn(x => x.RoomFunctionNumber, 80);
            roomColumnBuilder.SetDefaultColumn(x => x.FullName, 120);
            roomColumnBuilder.SetDefaultColumn(x => x.Description, 80);
            roomColumnBuilder.SetDefaultColumn(x => x.ProgramArea, 60);
            DbItemsListColumns = roomColumnBuilder.CreateColumnManager("LinkRoomWindow");

            RoomTemplateColumnBuilder.SetDefaultColumn(x => x.RoomFunctionNumber, 80);
            RoomTemplateColumnBuilder.SetDefaultColumn(x => x.Name, 120);
            RoomTemplateColumnBuilder.SetDefaultColumn(x => x.Description, 80);
            RoomTemplateColumnBuilder.SetDefaultColumn(x => x.ProgramArea, 60);
            TemplateListColumns = RoomTemplateColumnBuilder.CreateColumnManager("LinkRoomWindow");
        }

        #endregion

        #region Properties

        public SelectedObjectTypes SelectedObjectType
        {
            get { return selectedObjectType; }
            set 
            { 
                selectedObjectType = value;
                OnPropertyChanged("IsInAreaLinkMode");
                OnPropertyChanged("IsNotInAreaLinkMode");

            }
        }

        /// <summary>
        /// Shares SelectedGaltenixItem with SelectedGaltenixTemplate, so setting either one
        /// replaces the other. The getter yields null while a template is selected. LinkCommand is
        /// re-evaluated because SelectRoomCanExecute depends on this selection.
        /// </summary>
        public override DbParametricItem SelectedDbItem
        {
            get { return SelectedGaltenixItem as Room; }
            set
            {
                SelectedGaltenixItem = value;
                OnPropertyChanged("SelectedDbItem");
                LinkCommand.RaiseCanExecuteChanged();
            }
        }

        public ProjectBase Project => ProjectBase.CurrentInstance;

        public sealed override List<IAttributeDescriptor> SearcheableAttributes { get; }

        /// <summary>
        /// Picks the configuration for the active tab and falls back to the room configuration for
        /// the rooms tab and any other index; a missing configuration yields an empty string.
        /// </summary>
        public override string AttributeConfigurationName
        {
            get
            {
                if (SelectedTab == TemplatesTab)
                {
                    return StandardroomAttributeConfiguration == null ? string.Empty : StandardroomAttributeConfiguration.Name;
                }
                if (SelectedTab == LevelsTab)
                {
                    return RoomLevelAttributeConfiguration == null ? string.Empty : RoomLevelAttributeConfiguration.Name;
                }

                return RoomAttributeConfiguration == null ? string.Empty : RoomAttributeConfiguration.Name;
            }
        }

        public IList<RoomTemplate> GaltenixTemplates { get; protected set; }
       
        /// <summary>
        /// Setting a room template here clears any selected room, because both properties write the
        /// same backing item.
        /// </summary>
        public RoomTemplate SelectedGaltenixTemplate
        {
            get { return SelectedGaltenixItem as RoomTemplate; }
            set
            {
                SelectedGaltenixItem = value;
                OnPropertyChanged("SelectedGaltenixTemplate");
                LinkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsNotInAreaLinkMode => selectedObjectType != SelectedObjectTypes.Area;

        public bool IsInAreaLinkMode => selectedObjectType == SelectedObjectTypes.Area;

		public virtual bool IsRoomTemplatesTabEnabled => IsNotInAreaLinkMode;

		public DelegateCommand RemoveExtraFilter { get; protected set; }

	    /// <summary>
	    /// Changing the tab re-evaluates NewCommand, whose enablement depends on the tab, and
	    /// reloads the list for that tab through the subclass.
	    /// </summary>
	    public int SelectedTab
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                NewCommand.RaiseCanExecuteChanged();
                RefreshCurrentList();
            }
        }

        /// <summary>
        /// Collapsed whenever no model filter object is attached.
        /// </summary>
        public Visibility ModelFilterVisibility => ModelFilter != null ? ModelFilter.ExtraFilterVisibility : Visibility.Collapsed;

        public ModelFilterInfo ModelFilter { get; set; }

        public override bool IsWriteToGaltenixExpected => true;

        protected DbParametricItem SelectedGaltenixItem { get; set; }

        protected IAttributeConfigurationExtended StandardroomAttributeConfiguration { get; set; }

        protected IAttributeConfigurationExtended RoomLevelAttributeConfiguration { get; set; }

        protected IAttributeConfigurationExtended RoomAttributeConfiguration { get; set; }

        protected string CurrentModelElementName { get; set; }

        protected IColumnBuilder<RoomTemplate> RoomTemplateColumnBuilder { get; }

	    #endregion

        #region Abstract/Virtual Methods

        public abstract Visibility TemplatesTabVisibility { get; }

		public abstract Visibility FunctionsTabVisibility { get; }

		protected abstract void LinkRoom(bool newGaltenixItem);

        protected abstract void UnlinkRoom(object o);

        protected abstract bool UnlinkRoomCanExecute(object obj);
        protected abstract void RefreshTemplateList();
        protected abstract void RefreshCurrentList();

        #endregion

        #region Protected Methods

        /// <summary>
        /// Key attribute values, compared as strings, of rooms that RefreshDbItemList must leave
        /// out of the list.
        /// </summary>
        protected  HashSet<string> PlacedModelRooms { get; set; }

        protected override void RefreshDbItemList()
        {
            // The room list is left unchanged when no room attribute configuration is loaded, or
            // in Area mode where rooms are not listed.
            if(RoomAttributeConfiguration == null || SelectedObjectType == SelectedObjectTypes.Area)
                return;

            DbFilter extraFilter = null;

            // The text filter applies only when a DbAttributeDefinition is selected and search
            // text is present.
            var filterAttribute = SelectedDbItemsFilterAttribute?.Attribute as DbAttributeDefinition;
            if (filterAttribute != null && !string.IsNullOrEmpty(DbItemsFilter))
            {
            
                    string filterText;
                    // With a '*' the user's wildcards become SQL '%', so "A*1" becomes "A%1".
                    // Without one the text is matched anywhere, so "101" becomes "%101%".
                    // Backslashes are doubled so they stay literal in the ILIKE pattern, which
                    // matches case-insensitively.
                    if (DbItemsFilter.Contains("*"))
                    {
                        filterText = DbItemsFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                    }
                    else
                    {
                        filterText = "%" + DbItemsFilter.Trim().Replace("\\", "\\\\") + "%";
                    }

                    extraFilter = new DbFilter(new DbFilterAttribute(filterAttribute, "ILIKE", filterText));
                
              
            }

            // Narrows the query to the selected level's id, or to the project when the root node
            // is selected. For any other node, a null search text empties the list instead of
            // querying. A non-null text queries with the text filter alone.
            if (SelectedLevel?.DataObject != null)
            {
                var levelId = ((RoomLevel) SelectedLevel.DataObject).Id;

                extraFilter = DbFilter.And(extraFilter, RoomFilters.FilterByLevel(levelId));
            }
            else if (SelectedLevel is ProjectLevelViewModel)
            {
                extraFilter = DbFilter.And(extraFilter, RoomFilters.FilterByProject(project.Id));
            }
            else if (DbItemsFilter == null)
            {
                DbItemsOnSelectedLevel.Clear();
                OnPropertyChanged("DbItemsOnSelectedLevel");
                return;
            }

            // Only the attributes shown in the grid are fetched. The key attribute is added
            // because the placed-room exclusion below reads it.
            var attributes = roomColumnBuilder.GetAttributesForColumnDefinitions(DbItemsListColumns.ColumnCollection)
                .ToList();

            attributes.AddUnique(RoomAttributeConfiguration.GaltenixAttributeKeyDefinition);

            if (ModelFilter != null)
            {
                extraFilter = DbFilter.And(extraFilter, ModelFilter.ModelFilter);
            }

            var builder = new DbItemBuilderFactory(sqlExecuter, ProjectBase.CurrentInstance, DbItemMapperFactory.Instance)
                .Get<Room>();

            // If the query needs too many joins, the user is warned and the previous list stays as
            // it was, without a change notification.
            try
            {
                DbItemsOnSelectedLevel = builder.GetItems(attributes, extraFilter).Cast<DbParametricItem>().ToList();
            }
            catch(TooManyJoinsException)
            {
                Container.Instance.Get<IMessageBoxService>().Warn(Language.GetLang("LANG_TOO_MANY_JOINS"),Language.GetLang("LANG_WARNING"));

                return;
            }

            // Drops every room whose key value, converted to a string, is in PlacedModelRooms. For
            // example, keys {"R1"} remove the room whose key is "R1".
            if (DbItemsOnSelectedLevel.Count > 0 && PlacedModelRooms != null && PlacedModelRooms.Count > 0)
            {
                DbItemsOnSelectedLevel = DbItemsOnSelectedLevel.Where(r => !PlacedModelRooms.Contains(Convert.ToString(r.GetValue(RoomAttributeConfiguration.GaltenixAttributeKeyDefinition)))).ToList();
            }

            OnPropertyChanged("DbItemsOnSelectedLevel");
            // Selecting the first result also re-evaluates LinkCommand through the SelectedDbItem
            // setter.
            if (DbItemsOnSelectedLevel.Count > 0)
            {
                SelectedDbItem = DbItemsOnSelectedLevel.First();
            }
        }

        /// <summary>
        /// Saves the window state read by the constructor. The filter field is written only when
        /// one is selected, so a null selection keeps the previously stored field.
        /// </summary>
        protected virtual void HandleWindowClosing(object param)
        {
            Registry.WriteString(Registry.Key.GaltenixRoomFilter, DbItemsFilter);
            if (SelectedLevel != null && SelectedLevel.DataObject!= null)
            {
                Registry.WriteInt(Registry.Key.GaltenixLinkRoomLastLevel, ((RoomLevel)SelectedLevel.DataObject).Id);
            }
            else
            {
                Registry.WriteInt(Registry.Key.GaltenixLinkRoomLastLevel, 0);
            }

            if (SelectedDbItemsFilterAttribute != null)
            {
                Registry.WriteString(Registry.Key.GaltenixRoomFilterField, SelectedDbItemsFilterAttribute.StringId);
            }

            Registry.WriteBoolean(Registry.Key.UpdateRoomWhenLink, UpdateGaltenixData);
        }

        /// <summary>
        /// Dispatches on the active tab; any index other than the three tab constants does nothing.
        /// </summary>
        protected void NewItem()
        {
            switch (selectedPage)
            {
                case RoomTab:
                    NewRoom();
                    break;
                case TemplatesTab:
                    NewStandardRoom();
                    break;
                case LevelsTab:
                    NewRoomLevel();
                    break;
            }
        }

        /// <summary>
        /// Asks for a number and name, with the name prefilled from the current model element.
        /// Cancelling or a failed save leaves the tree unchanged. The new level's parent is the
        /// selected level, or no parent when the project root is selected. After saving, it is
        /// added under the selected node, selected, and linked as a new item.
        /// </summary>
        private void NewRoomLevel()
        {
            var dialogVM = new RoomLevelVM();
            dialogVM.Name = CurrentModelElementName;
            DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, dialogVM);

            if (!dialogVM.OK)
            {
                return;
            }

            var item = new RoomLevel();
            item.ProjectId = project.Id;
            item.Number = dialogVM.Number;
            item.Name = dialogVM.Name;
            var parent = SelectedLevel.DataObject as RoomLevel;
            if (parent != null) item.Parent = parent;


            var persister = new DbItemPersisterBase<RoomLevel>(DbItemMapperManager.GetInstance<RoomLevel>(), sqlExecuter);
            if (!persister.Save(item))
                return;

            var itemVM = new RoomLevelViewModel(item);
            SelectedLevel.AddChild(itemVM);
            SelectedLevel = itemVM;
            SelectedGaltenixItem = item;
            LinkRoom(true);
        }

        /// <summary>
        /// Saves an empty template first so it exists before linking. If it still has no name after
        /// LinkRoom(true), it takes the model element's name and is saved again.
        /// </summary>
        private void NewStandardRoom()
        {
            if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, "This will create new template and link it. Continue?", "Create new template in galteNix", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;

            //Create new roomtemplate
            var item = new RoomTemplate();
            var persister = new DbItemPersister<RoomTemplate>(null);
            if (!persister.Save(item))
                return;
            SelectedGaltenixItem = item;
            LinkRoom(true);

            if (string.IsNullOrEmpty(item.Name))
            {
                item.Name = CurrentModelElementName;
                persister.Save(item);
            }
        }

        /// <summary>
        /// Creates the room on the selected level. Through NewCommand this runs only when that node
        /// holds a RoomLevel with no child levels, so the cast succeeds there. As with templates, a
        /// room left unnamed after linking gets the model element's name and is saved again.
        /// </summary>
        private void NewRoom()
        {
            if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, "This will create new room in {0} and link it. Continue?".FormatWith(SelectedLevel.Label), "Create new room in galteNix", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;

            //Create new room
            var item = new Room { RoomLevel = (RoomLevel)SelectedLevel.DataObject };
            var persister = new DbItemPersister<Room>(null);
            if (!persister.Save(item))
                return;
            SelectedDbItem = item;
            SelectedGaltenixItem = item;
            LinkRoom(true);

            if (string.IsNullOrEmpty(item.Name))
            {
                item.Name = CurrentModelElementName;
                persister.Save(item);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Linking needs a selected room or template, or in Area mode a real room level rather than
        /// the project root.
        /// </summary>
        private bool SelectRoomCanExecute( object param)
        {
            return SelectedGaltenixItem != null || (SelectedObjectType == SelectedObjectTypes.Area && SelectedLevel is RoomLevelViewModel);
        }

        /// <summary>
        /// On the project root this re-queries directly. Otherwise it switches the selection to the
        /// project root and does not query here.
        /// </summary>
        private void RefreshRoomSearch(object param)
        {
            if (SelectedLevel is ProjectLevelViewModel)
            {
                RefreshDbItemList();
                return;
            }
            SelectedLevel = Levels.First(l => l is ProjectLevelViewModel);
        }

        private bool NewCommandCanExecute(object obj)
        {
			// Because && binds tighter than ||, this reads as ((rooms tab, a level node that holds
			// a RoomLevel and has no children) or any other tab), and write access in every case.
			// For example, the templates tab with write access is enabled; the rooms tab on the
			// project root is not.
			return (selectedPage == RoomTab && SelectedLevel != null && (SelectedLevel.DataObject is RoomLevel && !SelectedLevel.HasChildren) || selectedPage != RoomTab) && UserHasGaltenixWriteAccess;
		}

	    #endregion

        #region Model Filter

        /// <summary>
        /// Holds an extra DbFilter that RefreshDbItemList ANDs into the room query, together with
        /// the text and visibility used to show it; RemoveFilter clears the filter and text and
        /// hides it again.
        /// </summary>
        public class ModelFilterInfo : ViewModelBase
        {
            public DbAttributeDefinition DbAttributeDefinition { get; set; }

            public DbFilter ModelFilter
            {
                get { return modelFilter; }
                set
                {
                    modelFilter = value;
                    OnPropertyChanged("ModelFilter");
                }
            }

            public Visibility ExtraFilterVisibility
            {
                get { return extraFilterVisibility; }
                set
                {
                    extraFilterVisibility = value;
                    OnPropertyChanged("ExtraFilterVisibility");
                }
            }

            public string ExtraFilterText
            {
                get { return extraFilterText; }
                set
                {
                    extraFilterText = value;
                    OnPropertyChanged("ExtraFilterText");
                }
            }

            /// <summary>
            /// True while a model filter is attached; RemoveFilter makes it false.
            /// </summary>
            public bool IsSet => ModelFilter != null;

            public void RemoveFilter()
            {
                ModelFilter = null;
                ExtraFilterText = null;
                ExtraFilterVisibility = Visibility.Collapsed;
            }

            #region Member vaiables

            private Visibility extraFilterVisibility = Visibility.Collapsed;
            private string extraFilterText = string.Empty;
            private DbFilter modelFilter;

			#endregion
		}

        #endregion

        #region Room Level

        /// <summary>
        /// Dialog model for a new room level. OK is enabled only when both Name and Number are
        /// non-empty, and each setter re-evaluates that. OK is set before Close so NewRoomLevel can
        /// read it after ShowDialog returns.
        /// </summary>
        public class RoomLevelVM : ViewModelBase
        {
            private string name;
            private string number;

			public RoomLevelVM()
            {
                OKCommand = new DelegateCommand(a => { OK = true; Close(); }, o => !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Number));
            }

            public string Name
            {
                get { return name; }
                set
                {
                    name = value;
                    OKCommand.RaiseCanExecuteChanged();
                }
            }
            public string Number
            {
                get { return number; }
                set
                {
                    number = value; OKCommand.RaiseCanExecuteChanged();
                }
            }

            public bool OK { get; set; }

            public DelegateCommand OKCommand { get; set; }
        }

        #endregion

        #region Selected Object Types

        /// <summary>
        /// Kind of model element being linked; Area alone switches this class into its
        /// level-linking mode.
        /// </summary>
        public enum SelectedObjectTypes
        {
            None = 0,
            Room = 1,
            Space = 2,
            Area = 3
        }

        #endregion
    }
}
