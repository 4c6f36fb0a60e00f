/*
 * Backs a dialog that lists Revit rooms with no matching database room and previews the room level
 * each one would join, then imports them. RefreshRooms builds Items from a sync match. Every
 * change to the level attribute or the parsing options calls RefreshGrouping, which re-parses each
 * ImportRoom and regroups the WPF view by preview text. ImportRooms opens an Npgsql transaction
 * and a Revit transaction together. It walks the importable rooms in level-name order, finds or
 * creates levels, saves rooms and writes link data back to Revit. It commits Revit first and
 * commits the database only if that succeeded. Progress, running and cancel flags are shared with
 * the UI, which is pumped with DoEvents during the synchronous import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.MVVM;
using Torvoza.Wpf;
using System.Windows.Data;
using Npgsql;
using System.ComponentModel;


namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ImportRoomsViewModel : ViewModelBase
    {

        #region Fields
            
            /// <summary>
            /// Set once from the current user's room rights, where only the value 1 allows import.
            /// CanImportRoomsExecute reads it.
            /// </summary>
            readonly bool userCanImport;
            /// <summary>
            /// Revit-side data source for the active document. Its transaction is begun, rolled
            /// back and committed alongside the database transaction in ImportRooms.
            /// </summary>
            readonly IExternalDataSource dataSource;
            readonly IRevitCommandData commandData;
            /// <summary>
            /// Supplies LevelAttributes and the category used when creating shared parameters.
            /// </summary>
            readonly RevitExternalRoomAttributeManager manager;
            /// <summary>
            /// Replaced by SelectAttributeConfiguration. ImportRooms may add a room-name element to
            /// it in memory.
            /// </summary>
            AttributeConfiguration attributeConfiguration;
            string selectedNameAndNumberSeperator;
            string selectedNumberSeperator;
            readonly List<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> levelAttributeContainsOptions;
            ComboBoxTextValueItem<RoomLevelAttributeImportOptions> selectedLevelAttributeContains;
            /// <summary>
            /// Stays null until the end of the constructor. While it is null, RefreshGrouping does
            /// nothing.
            /// </summary>
            IExternalAttributeDefinition levelAttribute;

        #endregion

        #region Properties
            public DelegateCommand ImportRoomsCommand { get; set; }
            public DelegateCommand CancelImportRoomsCommand { get; set; }
            public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

            public string AttributeConfigurationName
            {
                get
                {
                    if(attributeConfiguration != null)
                    {
                        return attributeConfiguration.Name;
                    }
                    // The literal text "NULL" is shown when no configuration is loaded.
                    return "NULL";
                }
            }

            public List<ImportRoom> Items { get; private set; }

            public string[] SeperatorOptions
            {
                get {
                    // A new array is built on each read.
                    return new string[] { ".",",", " ", ";", ":", "-", "/","\\" };
                }
            }

            #region Level options

            public string SelectedNameAndNumberSeperator
            {
                get
                {
                    return selectedNameAndNumberSeperator;
                }
                set
                {
                    selectedNameAndNumberSeperator = value;
                    // Each change re-parses every room immediately.
                    RefreshGrouping();
                }
            }
            public string SelectedNumberSeperator
            {
                get
                {
                    return selectedNumberSeperator;
                }
                set
                {
                    selectedNumberSeperator = value;
                    RefreshGrouping();
                }
            }
            /// <summary>
            /// These are plain auto-properties. The SelectedLevelAttributeContains setter raises
            /// their change notifications by hand.
            /// </summary>
            public bool ShowNameAndNumberSeperatorOptions { get; set; }
            public bool ShowNumberSeperatorOptions { get; set; }

            public List<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>> LevelAttributeContainsOptions
            {
                get
                {
                    return levelAttributeContainsOptions;
                }
            }
            public ComboBoxTextValueItem<RoomLevelAttributeImportOptions> SelectedLevelAttributeContains
            {
                get
                {
                    return selectedLevelAttributeContains;
                }
                set
                {
                    // The value must not be null, because its Value is read right away.
                    selectedLevelAttributeContains = value;
                    // The number separator is relevant to both number options. The name-and-number
                    // separator applies only to NUMBER_AND_NAME.
                    ShowNumberSeperatorOptions=
                        value.Value == RoomLevelAttributeImportOptions.NUMBER_AND_NAME
                        || value.Value == RoomLevelAttributeImportOptions.NUMBER_ONLY;

                    ShowNameAndNumberSeperatorOptions =
                        value.Value == RoomLevelAttributeImportOptions.NUMBER_AND_NAME;

                    OnPropertyChanged("ShowNumberSeperatorOptions");
                    OnPropertyChanged("ShowNameAndNumberSeperatorOptions");

                    RefreshGrouping();
                }
            }
            public List<IExternalAttributeDefinition> LevelAttributes { get; private set; }
            public IExternalAttributeDefinition SelectedLevelAttribute
            {
                get
                {
                    return levelAttribute;
                }
                set
                {
                    levelAttribute = value;
                    RefreshGrouping();
                    // CanImportRoomsExecute checks the selected attribute, so the command is
                    // re-evaluated. The command must already exist before this setter runs, which
                    // is why the constructor creates the commands first.
                    ImportRoomsCommand.RaiseCanExecuteChanged();
                }
            }

            /// <summary>
            /// Re-parses every room's level preview with the current options. It then resets the
            /// grouping and sorting of the WPF default view so the list groups by preview text,
            /// with rooms in each group ordered by number.
            /// </summary>
            private void RefreshGrouping()
            {
                string[] numberSeperators = null;
                // An empty or missing separator leaves the array null, and String.Split then
                // splits on whitespace.
                if (!string.IsNullOrEmpty(SelectedNumberSeperator)) { numberSeperators = new string[] { SelectedNumberSeperator }; }
                // SelectedLevelAttributeContains must be set before any refresh, or this line
                // throws.
                RoomLevelAttributeImportOptions option = SelectedLevelAttributeContains.Value;
                string nameAndNumberSeperator = SelectedNameAndNumberSeperator;

                // The constructor sets options before Items exists. This early return keeps those
                // calls from iterating a null list.
                if (levelAttribute == null) { return; }

                // A fresh cache is made for each refresh and shared by all rooms in the pass.
                Dictionary<string,string> hierarchicalLevelNameCache = new Dictionary<string, string>();
                foreach(ImportRoom importRoom in Items)
                {
                    importRoom.UpdateLevelPreviewInfo(levelAttribute, option, numberSeperators, nameAndNumberSeperator, hierarchicalLevelNameCache);
                }
                ICollectionView view = CollectionViewSource.GetDefaultView(Items);
                // DeferRefresh batches the description changes, so the view rebuilds once when the
                // block ends.
                using (view.DeferRefresh())
                {
                    view.GroupDescriptions.Clear();
                    view.GroupDescriptions.Add(new PropertyGroupDescription("LevelPreviewInfo"));
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription("LevelPreviewInfo", ListSortDirection.Ascending));
                    view.SortDescriptions.Add(new SortDescription("FromRoom.Number",ListSortDirection.Ascending));
                }
            }

            #endregion

        #endregion

        #region Constructor / Methods

            /// <summary>
            /// Loads the database rooms with the default attributes plus the configured attributes
            /// that are not loaded by default. It matches them against the scheduled Revit rooms,
            /// and only rooms that exist only in Revit become ImportRoom entries. Items is
            /// replaced, so RefreshGrouping must run again afterwards to fill in the previews.
            /// </summary>
            private void RefreshRooms(IRevitCommandData data)
            {
                //Get all rooms from database
                List<DbAttributeDefinition> attributeDefinitions = CSProject.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions();
                // attributeConfiguration must be set before this call; the constructor loads it
                // first.
                attributeDefinitions.AddRange(attributeConfiguration.AllGaltenixAttributes.Where(a => a.IsDefaultIncludedInLoad == false));
                IList<Room> galtenixRooms = CSProject.CurrentInstance.RoomBuilder.GetItems(attributeDefinitions);

                //Get rooms from revit
                IList<Autodesk.Revit.DB.Architecture.Room> revitRooms = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilterType.AllInSchedule, data, null);

                RevitSyncMatchResult<RevitSpatialElement> result = new RevitSpatialElementSyncManager(attributeConfiguration, false).SyncMatch(galtenixRooms, revitRooms, data, false);
                Items = new List<ImportRoom>();

                //Add all room only in revit
                foreach(RevitSpatialElement revitRoom in result.AllOnlyExternalApplication)
                {
                    Items.Add(new ImportRoom(revitRoom));
                }
                // Items has no setter notification, so the bound list is told about the new
                // instance here.
                OnPropertyChanged("Items");
            }

            /// <summary>
            /// The construcutor for import rooms
            /// </summary>
            /// <param name="commandData">
            /// The current Revit commandata
            /// </param>
            public ImportRoomsViewModel(IRevitCommandData commandData)
            {
                // The order of the steps below matters. The commands must exist before
                // SelectedLevelAttribute is set, and Items must be loaded before it, because that
                // setter iterates Items.
                this.commandData = commandData;
                dataSource = new RevitExternalDataSource(commandData.Document);

                //Add commands
                ImportRoomsCommand = new DelegateCommand((object o) =>
                {
                    // The button is disabled and the UI is pumped before the import runs
                    // synchronously, so the change is visible while it blocks.
                    IsRunning = true;
                    ImportRoomsCommand.RaiseCanExecuteChanged();
                    OnPropertyChanged("IsRunning");
                    WpfUtil.DoEvents();

                    ImportRooms();

                    // The same steps after the import re-enable the command once the import
                    // returns normally.
                    IsRunning = false;
                    ImportRoomsCommand.RaiseCanExecuteChanged();
                    OnPropertyChanged("IsRunning");
                    WpfUtil.DoEvents();
                }, CanImportRoomsExecute);
                CancelImportRoomsCommand = new DelegateCommand(CancelImportRooms);
                SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);

                //Set default permissions
                userCanImport = Torvoza.Galtenix.Classes.Item.CSProject.CurrentInstance.CurrentUser.RoomRights == 1;



                //default values for level options
                levelAttributeContainsOptions = new List<ComboBoxTextValueItem<RoomLevelAttributeImportOptions>>();
                levelAttributeContainsOptions.Add(new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Name only",RoomLevelAttributeImportOptions.NAME_ONLY));
                levelAttributeContainsOptions.Add(new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Number only",RoomLevelAttributeImportOptions.NUMBER_ONLY));
                levelAttributeContainsOptions.Add(new ComboBoxTextValueItem<RoomLevelAttributeImportOptions>("Number and name",RoomLevelAttributeImportOptions.NUMBER_AND_NAME));
                // Setting the options here triggers RefreshGrouping, which returns early because
                // no level attribute is chosen yet.
                SelectedLevelAttributeContains = levelAttributeContainsOptions[0];
                SelectedNameAndNumberSeperator = " ";
                SelectedNumberSeperator = ".";

                // The manager is created before LevelAttributes is read from it below.
                manager = RevitExternalRoomAttributeManager.Create(commandData);
                //default attribute config
                attributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(commandData);
                

                // This must come before SelectedLevelAttribute is set, so RefreshGrouping has a
                // list to parse.
                RefreshRooms(this.commandData);



                LevelAttributes = manager.GetAllExternalAttributeDefinitions();
                // At least one attribute definition must exist, or indexing fails. Setting it runs
                // the first real RefreshGrouping.
                SelectedLevelAttribute = LevelAttributes[0];
            }

            /// <summary>
            /// Import the selected rooms to galteNix.
            /// </summary>
            private bool ImportRooms()
            {
                // The database and Revit transactions are opened together. Every failure or cancel
                // path below rolls back both.
                NpgsqlTransaction tr = CSProject.CurrentInstance.RawConnection.BeginTransaction();
                dataSource.BeginTransaction("Import rooms to galteNix");
                // These two counters feed only the success message.
                int roomsImported = 0;
                int roomLevelsNew = 0;
                try
                {
                    RoomLevelBuilder roomLevelBuilder = new RoomLevelBuilder(CSProject.CurrentInstance);
                    RoomBuilder roomBuilder = CSProject.CurrentInstance.RoomBuilder;

                    //Get full room levels
                    DbItemCollection<RoomLevel> fullRoomLevels = roomLevelBuilder.GetAllKeyedItems(roomLevelBuilder.GetAttributeDefinition("full_room_level_no"));
                    // Shared by all new top-level levels, so each search continues after the last
                    // number tried. If "01" and "02" exist, the first new level gets "03" and the
                    // next search starts at 04. Numbers use at least two digits, up to 1000.
                    int newLevelCounter = 0;

                    // Only rooms marked CanImport are taken. Ordering by level name then label
                    // keeps rooms that share a level next to each other, so the lastImportInfo
                    // check can reuse the level just resolved.
                    var toImport = from ir in Items where ir.CanImport select ir;
                    toImport = toImport.OrderBy(ir => ir.LevelNameToImportTo).ThenBy(ir => ir.FromRoom.Label);

                    int count = 0;
                    // The total is used for percent progress. When it is zero the loop never runs,
                    // so no division happens.
                    int total = toImport.Count();

                    //Add attributeconfigelement for room name if not existing or not writable
                    AttributeConfigurationElement nameElement =
                        attributeConfiguration.Elements.FirstOrDefault(e =>
                            e.ExternalAttributeDefinition != null &&
                            e.ExternalAttributeDefinition.StringId == "BuiltInParameter.ROOM_NAME"
                        );

                    // Room names are imported through a mapping from the Revit room-name parameter
                    // to the "name" attribute, in both directions. The mapping is added when it is
                    // absent or its database attribute is read-only.
                    if (nameElement == null || nameElement.GaltenixAttributeDefinition.IsReadOnly)
                    {
                        nameElement = attributeConfiguration.CreateNewElement();
                        nameElement.ExternalAttributeDefinition = manager.GetAllExternalAttributeDefinitions().FirstOrDefault(
                            d => d.StringId == "BuiltInParameter.ROOM_NAME"
                        );
                        nameElement.GaltenixAttributeDefinition = roomBuilder.GetAttributeDefinition("name");
                        nameElement.LoadValue("direction", AttributeConfigurationElementDirection.BOTH);
                        attributeConfiguration.Elements.Add(nameElement);
                    }

                    //Set up sync to record key
                    RevitSpatialElementSyncManager sync = new RevitSpatialElementSyncManager(attributeConfiguration, true);


                    //Create shared parameters in Revit where needed (for the attributeconfiguration)
                    RevitUtilsExtensions.CreateInstanceSharedParameters(attributeConfiguration, manager.Category, commandData.Document);
                    //Import all rooms
                    string lastImportInfo = "";
                    // Kept across iterations. When the preview text matches the previous room's,
                    // the level found or created then is reused.
                    RoomLevel level = null;


                    foreach (ImportRoom importRoom in toImport)
                    {
                        // The flag is set by CancelImportRooms, which is reachable mid-loop
                        // because ReportProgress pumps UI events. CancelImportRooms has already
                        // closed the window.
                        if (IsCanceled)
                        {
                            tr.Rollback();
                            dataSource.Rollback();
                            return false;
                        }
                        count++;
                        // Integer percent: for example, room 3 of 8 gives 300 / 8 = 37.
                        ReportProgress((count * 100) / total);

                        //if it is the same as last import info, the level has already been found once, skip.
                        //if it is not, search/create new level
                        if (importRoom.LevelPreviewInfo != lastImportInfo)
                        {
                            // With no number chain, a top-level level (no parent) with the same
                            // name is reused. Otherwise a new one is created with the next free
                            // number.
                            if (importRoom.LevelToImportTo == null) //location specified
                            {
                                level = fullRoomLevels.FirstOrDefault(l => (string)l.GetValue("name") == importRoom.LevelNameToImportTo && l.GetValue("parent") == null);

                                if (level == null)
                                {
                                    //create new room function
                                    bool done = false;
                                    string number = null;
                                    while (newLevelCounter < 1000 && !done)
                                    {
                                        newLevelCounter++;
                                        if (newLevelCounter < 100)
                                        {
                                            number = string.Format("{0:D2}", newLevelCounter);
                                        }
                                        else
                                        {
                                            number = string.Format("{0:D2}", newLevelCounter);
                                        }
                                        //if id does not exist, next number is found
                                        done = !fullRoomLevels.Contains(number);
                                    }
                                    if (!done)
                                    {
                                        throw new ApplicationException("Unable to create new room function - 999 first in use!");

                                    }

                                    //Create level
                                    level = roomLevelBuilder.CreateNewItem();
                                    level.SetValue("no", number);
                                    level.SetValue("name", importRoom.LevelNameToImportTo);
                                    try
                                    {
                                        level.Save();
                                    }
                                    catch (NpgsqlException ex)
                                    {
                                        // P0001 is the PostgreSQL SQLSTATE for a raised exception.
                                        // The last three characters of the message select a text.
                                        // Only "101" is shown to the user; any other code is
                                        // rethrown to the outer catch, which rolls back both
                                        // transactions.
                                        if (ex.Code == "P0001")
                                        {
                                            string trigger = ex.BaseMessage.Substring(ex.BaseMessage.Length - 3, 3);
                                            string message;
                                            switch (trigger)
                                            {
                                                case "101": message = "Room function depth is higher than max allowed functions. A system administrator could define the function structure from the administration module."; break;
                                                default: throw;
                                            }
                                            MessageBox.Show(message, "Error");
                                            tr.Rollback();
                                            dataSource.Rollback();
                                            // Returning false skips the Close at the end, so the
                                            // dialog stays open after an error.
                                            return false;
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                    roomLevelsNew++;
                                    // The new level is added so later rooms and later number
                                    // searches see it.
                                    fullRoomLevels.Add(level);
                                }
                            }
                            else
                            {
                                // Walks the number chain from the top. For "1" then "2", it takes
                                // the level keyed "1", then the level whose no is "2" and whose
                                // parent is the id of "1". Each missing step is created under the
                                // previous one, and every created step gets the room's
                                // LevelNameToImportTo as its name.
                                RoomLevel previousLevel = null;
                                foreach (string no in importRoom.LevelToImportTo)
                                {

                                    level = null;
                                    if (previousLevel == null)
                                    {
                                        if (fullRoomLevels.Contains(no))
                                        {
                                            level = fullRoomLevels[no];
                                        }
                                    }
                                    else
                                    {
                                        // The previous level was either loaded or already saved,
                                        // so its id is present.
                                        int parentId = (int)previousLevel.GetValue("id");
                                        //find function on full primary key and parent key
                                        foreach (RoomLevel roomLevel in fullRoomLevels)
                                        {
                                            if ((string)roomLevel.GetValue("no") == no
                                                && roomLevel.GetValue("parent") != null
                                                && (int)roomLevel.GetValue("parent") == parentId)
                                            {
                                                level = roomLevel;
                                                break;
                                            }
                                        }


                                    }



                                    if (level == null)
                                    {
                                        level = roomLevelBuilder.CreateNewItem();
                                        level.SetValue("no", no);
                                        level.SetValue("name", importRoom.LevelNameToImportTo);
                                        if (previousLevel != null)
                                        {
                                            level.SetValue("parent", previousLevel.GetValue("id"));
                                        }
                                        try
                                        {
                                            level.Save();
                                        }
                                        catch (NpgsqlException ex)
                                        {
                                            if (ex.Code == "P0001")
                                            {
                                                string trigger = ex.BaseMessage.Substring(ex.BaseMessage.Length - 3, 3);
                                                string message;
                                                switch (trigger)
                                                {
                                                    case "109":
                                                        // A trigger ending in "109" means the parent already
                                                        // holds rooms, so no child level can be added under
                                                        // it.
                                                        message = string.Format("Room have been created on parent function: '{0} - {1}'. \nSince rooms can only be created at the lowest function it is not possible to create a new room function '{2} - {3}' here."
                                                            , previousLevel.GetValue("no"), previousLevel.GetValue("name"), no, importRoom.LevelNameToImportTo);
                                                        break;
                                                    case "101": message = "Room function depth is higher than max allowed value. A system administrator could define the function structure from the administration module."; break;
                                                    default: throw;
                                                }
                                                MessageBox.Show(message, "Error");
                                                tr.Rollback();
                                                dataSource.Rollback();
                                                return false;
                                            }
                                            else
                                            {
                                                throw;
                                            }
                                        }
                                        roomLevelsNew++;
                                        fullRoomLevels.Add(level);


                                    }

                                    // After the loop, level is the deepest step in the chain, and
                                    // that level receives the room.
                                    previousLevel = level;
                                }
                            }
                        }

                        // Updated for every room, including rooms whose level was reused.
                        lastImportInfo = importRoom.LevelPreviewInfo;

                        //Create room
                        Room dbitem = roomBuilder.CreateNewItem();
                        dbitem.Level = level;

                        try
                        {
                            dbitem.Save();
                        }
                        catch (NpgsqlException ex)
                        {
                            // Room save errors "100" and "121" show a dialog. Both then roll back
                            // and leave the dialog open by returning false.
                            if (ex.Code == "P0001")
                            {
                                string trigger = ex.BaseMessage.Substring(ex.BaseMessage.Length - 3, 3);
                                string message;
                                switch (trigger)
                                {
                                    case "100":
                                        message = string.Format("Room function: '{0} - {1}' as sub-functions. \n Since rooms can only be created at the lowest function it is not possible to create a new room here.", level.GetValue("no"), level.GetValue("name"));
                                        MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                        break;
                                    case "121":
                                        TaskDialog dialog = new TaskDialog("Error")
                                        {
                                            MainInstruction = "There where to many rooms in the same department/function. ",
                                            MainContent = ex.Hint,
                                            ExpandedContent = ex.Detail,
                                            MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                                        };

                                        dialog.Show();
                                        break;
                                    default: throw;
                                }
                                tr.Rollback();
                                dataSource.Rollback();
                                return false;
                            }
                            else
                            {
                                throw;
                            }
                        }

                        // The Revit room's attributes are synced into the new item only when its
                        // key data was written.
                        if (sync.WriteKeyData(dbitem, importRoom.FromRoom, null))
                        {
                            sync.SyncItemData(dbitem, importRoom.FromRoom, true, true, false);
                        }

                        roomsImported++;
                    }

                    // Revit is regenerated inside the still-open transaction, before either
                    // commit.
                    dataSource.Regenerate();
                }
                catch (Exception ex)
                {
                    // Any failure during the loop undoes both sides before the exception
                    // propagates.
                    tr.Rollback();
                    dataSource.Rollback();
                    throw ex;
                }

                // Revit is regenerated and committed before the database, so a failed or throwing
                // Revit commit can still roll back the database.
                bool committed;
                try
                {
                    committed = dataSource.Commit();
                }
                catch (Exception)
                {
                    tr.Rollback();
                    throw;
                }
                // The database is committed only after the Revit commit reports success. If Revit
                // reports failure, the database is rolled back instead.
                if (committed)
                {
                    tr.Commit();
                    MessageBox.Show(string.Format("{0} rooms and {1} new room functions imported", roomsImported, roomLevelsNew), "Success");

                }
                else
                {
                    tr.Rollback();
                    MessageBox.Show("An error occurred when saving to Revit. No data imported", "Error");
                }

                // The window is closed after both a successful import and a failed Revit commit.
                // The error and cancel paths returned earlier.
                this.Close();
                return true;

            }
            /// <summary>
            /// Enables import only when no import is running, there are rooms to import, a level
            /// attribute is chosen and the user has room rights.
            /// </summary>
            public bool CanImportRoomsExecute(object param)
            {
                if (IsRunning) { return false; }
                if (Items == null || Items.Count == 0) { return false; }
                if (SelectedLevelAttribute == null) { return false; }
                if (userCanImport == false) { return false; }

                return true;

            }

            /// <summary>
            /// Shows the configuration picker as a dialog, then reads its selection, so a selection
            /// must exist when it closes. Rooms are then reloaded, because matching depends on the
            /// configuration, and regrouped, because the reload replaces Items.
            /// </summary>
            private void SelectAttributeConfiguration(object param)
            {
                AttributeConfigurationSelectionViewModel vm = new AttributeConfigurationSelectionViewModel(this.commandData, new AttributeConfigurationSelectionViewModel.Options() { ShowRoomAttributeConfigs = true });
               
                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this,vm);
                attributeConfiguration = vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;
                RefreshRooms(commandData);
                RefreshGrouping();
                OnPropertyChanged("AttributeConfigurationName");

            }

            /// <summary>
            /// The flag is polled by the import loop. When no import is running, this just closes
            /// the window.
            /// </summary>
            public void CancelImportRooms(object param)
            {
                IsCanceled = true;
                Close();
            }
        #endregion

        #region Progress

        /// <summary>
        /// Toggled around ImportRooms and read by CanImportRoomsExecute to block a second start.
        /// </summary>
        public bool IsRunning { get; private set; }

        public int Progress { get; private set; }

        /// <summary>
        /// DoEvents processes pending UI messages, so the progress bar repaints and a Cancel click
        /// can be handled while the import runs synchronously.
        /// </summary>
        public void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        public bool IsCanceled { get; private set; }
        #endregion
    }
}
