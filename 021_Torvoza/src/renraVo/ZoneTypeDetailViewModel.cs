/*
 * Shows one zone type as a summary row followed by one row per child zone, fills each zone row
 * with room counts and area sums queried from the project database, and lets editing users save
 * changes. Load sets the selected type and calls RefreshListView, which unhooks the previous
 * zones, rebuilds the row list and a name-keyed lookup table, subscribes to each zone's
 * PropertyChanged, and then copies query results onto the zone rows by matching names. Color
 * changes on a zone are saved at once through ZonePropertyChanged; other edits are tracked by
 * HasChanged and written by the save command. The column layout comes from a persisted definitions
 * manager whose key depends on whether IFC columns are shown, so toggling them saves the current
 * layout and builds a new manager.
 */
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.RoomClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

namespace renraVo
{
    public class ZoneTypeDetailViewModel : ViewModelBase, IMainAreaViewModel
    {
        // --- Member variables
        private Project oProject;
        private ZoneTypeDetailWindow oDetailWindow;
        private RoomViewWindow oRoomViewWindow;
        private ZoneType oSelectedZoneType;
        /// <summary>
        /// Rows bound to the grid: after RefreshListView, index 0 is always the ZoneTypeViewModel
        /// summary row and the rest are ZoneViewModels in the order of the type's children. It
        /// stays null until the first Load.
        /// </summary>
        private List<LevelItemAreaViewModel> oAllZoneVMs;
        /// <summary>
        /// Maps zone name to its row so that each database result row can be matched to a zone in a
        /// single lookup.
        /// </summary>
        private Dictionary<string, ZoneViewModel> oAllZoneVMTable;
        /// <summary>
        /// One delegate instance is kept so that the later -= in CleanUpViewModels removes exactly
        /// the handler that += added; a newly built delegate would also be equal, but reusing this
        /// one keeps subscribe and unsubscribe symmetric.
        /// </summary>
        private PropertyChangedEventHandler oZoneChangedEventHandler;
        private List<LevelItemAreaViewModel> oSelectedZoneVMs;
        /// <summary>
        /// Besides controlling which columns appear, this flag chooses the persistence key returned
        /// by Key.
        /// </summary>
        private bool lShowIfcColumns;
        private bool lShowIfcPropertyWindow;
        private bool lShowIfcViewer;
        private DelegateCommand oBuildLevelItemVMsCommand, oSaveCommand;
        private ZoneTypeViewModel oZoneTypeVM;
        /// <summary>
        /// Replaced, not changed in place, whenever ShowIfcColumns flips, so bindings must follow
        /// the ColumnDefinitions property change.
        /// </summary>
        private Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager oColumnDefinitions;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ZoneTypeDetailViewModel(Project oProject, ZoneTypeDetailWindow oDetailWindow, RoomViewWindow oRoomViewWindow)
        {
            this.oProject = oProject;
            this.oDetailWindow = oDetailWindow;
            this.oRoomViewWindow = oRoomViewWindow;
            oSelectedZoneVMs = new List<LevelItemAreaViewModel>();
            oZoneChangedEventHandler = new PropertyChangedEventHandler(ZonePropertyChanged);
            // The refresh command ignores its parameter and reloads rows for whichever zone type
            // is currently selected.
            oBuildLevelItemVMsCommand = new DelegateCommand((object o) => RefreshListViewFromCommand(o));
            // Save is enabled only while IsNotReadOnly holds.
            oSaveCommand = new DelegateCommand(SaveZoneType, CanEditZoneType);
            // lShowIfcColumns still has its default false here, so the first layout loads under
            // the non-IFC key.
            oColumnDefinitions = CreateLevelItemColumnsCollection(lShowIfcColumns);
            oColumnDefinitions.Load();
        } // Constructor

        #region --- Properties

        public virtual List<LevelItemAreaViewModel> LevelItemVMs { get { return oAllZoneVMs; } }

        public virtual string[] ClassificationTypes
        {
            get
            {
                // A new array is built on every read, so callers may change it without affecting
                // later reads.
                return new string[]
                {
                    "Space Category (BOMA)",
                    "Space Category (Owner)",
                    "Space Occupant Organization Billing ID",
                    "Space Occupant Organization ID",
                    "Space Occupant Sub-Organization ID",
                    "Space Type (Owner)"
                };
            }
        }

        public virtual bool HasChanged
        {
            get
            {
                // Nothing selected means nothing can be unsaved, so this returns false.
                if (Empty(Vulcan.__Usual.op_Implicit(oSelectedZoneType)))
                    return false;

                if (oSelectedZoneType.HasChanged)
                    return true;

                // This guard matters because the loop bound is unsigned: with Count 0, (uint)(0 -
                // 1) wraps to 4294967295 and indexing would go out of range.
                if (oAllZoneVMs.Count > 0)
                {
                    for (uint i = 0; i <= (uint)(oAllZoneVMs.Count - 1); i++)
                    {
                        // The type-name check skips the summary row at index 0, whose state is
                        // covered by oSelectedZoneType.HasChanged above.
                        if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oAllZoneVMs[(int)i]), "ZONEVIEWMODEL") && oAllZoneVMs[(int)i].HasChanged)
                            return true;
                    } // i
                } // Count

                return false;
            } // get
        } // HasChanged

        public virtual string Key
        {
            get
            {
                // Separate keys keep separate saved column layouts for the IFC and non-IFC views.
                if (lShowIfcColumns)
                    return "ZoneTypeDetailWindow_With_Ifc";
                else
                    return "ZoneTypeDetailWindow";
            } // get
        } // Key

        private bool CanEditZoneType(object oParam)
        {
            return IsNotReadOnly;
        } // CanEditZoneType

        public virtual DelegateCommand BuildLevelItemVMsCommand { get { return oBuildLevelItemVMsCommand; } }

        public virtual bool IsReadOnly { get { return IsNotReadOnly ? false : true; } }

        public virtual Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager ColumnDefinitions { get { return oColumnDefinitions; } }

        /// <summary>
        /// Rights values of 1 or lower allow editing; any higher value makes the view read-only.
        /// </summary>
        public virtual bool IsNotReadOnly { get { return (int)oProject.User.RoomRights <= 1 ? true : false; } }

        private Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager CreateLevelItemColumnsCollection(bool lShowIfcColumns)
        {
            Infrastructure.Framework.Execution.IContainer _Container = Container.Instance;
            Frontend.Controls.WPF.GridListView.IColumnPersisterManager _persisterManager = _Container.Get<Frontend.Controls.WPF.GridListView.IColumnPersisterManager>();
            Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager oRetValue =
                    new Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager(_persisterManager);
            // Key reads the field, not the parameter; ShowIfcColumns assigns the field before
            // calling here, so both agree.
            oRetValue.RegisterKey(Key);

            Frontend.Controls.WPF.GridListView.GridListColumnDefinition oColumnDefinition;

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("Label", Languages.Language.GetLang("LANG_ZONE"));
            oColumnDefinition.DefaultWidth = 250;
            oColumnDefinition.DefaultPosition = 1;
            oColumnDefinition.CurrentPosition = 1;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_NAME");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("ClassificationReference", Languages.Language.GetLang("LANG_CLASSIFICATION_REFERENCE"));
            oColumnDefinition.DefaultWidth = 120;
            oColumnDefinition.DefaultPosition = 2;
            oColumnDefinition.CurrentPosition = 2;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_CLASSIFICATION_REFERENCE_TOOLTIP");
            oColumnDefinition.VisibilityPath = "ClassificationReferenceVisibility";
            // Read-only users get plain text; editors get a combo box. The check runs only when
            // the collection is built, so a later rights change shows up only after a rebuild.
            if (IsNotReadOnly)
                oColumnDefinition.DataFormat = Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.StringComboBox;

            oRetValue.Add(oColumnDefinition);

            // This constructor overload sets the data format, default width and a user-selectable
            // include option in one call, so only the positions and tooltip are set afterwards.
            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("RoomCount", Languages.Language.GetLang("LANG_NO_ROOMS"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Number, 70, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 3;
            oColumnDefinition.CurrentPosition = 3;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_ROOM_COUNT");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("StandardRoomCount", Languages.Language.GetLang("LANG_NO_STD_ROOMS"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Number, 70, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 4;
            oColumnDefinition.CurrentPosition = 4;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_STD_ROOM_COUNT");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("ProgrammedNetArea", Languages.Language.GetLang("LANG_SUM_PROGRAMMED"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Decimal, 80, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 5;
            oColumnDefinition.CurrentPosition = 5;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("ProgrammedGrossArea", Languages.Language.GetLang("LANG_PROGRAMMED_GROSS"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Decimal, 80, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 6;
            oColumnDefinition.CurrentPosition = 6;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED_GROSS");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("DesignedNetArea", Languages.Language.GetLang("LANG_SUM_AREA"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Decimal, 80, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 7;
            oColumnDefinition.CurrentPosition = 7;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_DESIGNED");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("DiffDesignedNetProgrammedNetArea", Languages.Language.GetLang("LANG_DIFF_DESIGNED_PROGRAMMED"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Decimal, 120, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 8;
            oColumnDefinition.CurrentPosition = 8;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_DIFF_DESIGNED_PROGRAMMED");
            oRetValue.Add(oColumnDefinition);

            oColumnDefinition = new Frontend.Controls.WPF.GridListView.GridListColumnDefinition("Color", Languages.Language.GetLang("LANG_COLOR"), Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.Color, 60, Frontend.Controls.WPF.GridListView.ListViewColumnIncludeOption.UserChoice);
            oColumnDefinition.DefaultPosition = 9;
            oColumnDefinition.CurrentPosition = 9;
            oColumnDefinition.HelpText = Languages.Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_COLOR");
            // As with the classification column, the color picker is offered only to users who may
            // edit.
            if (IsNotReadOnly)
                oColumnDefinition.DataFormat = Frontend.Controls.WPF.GridListView.ListViewColumnDataFormat.ColorComboBox;
            oRetValue.Add(oColumnDefinition);

            return oRetValue;
        }

        public virtual DelegateCommand SaveCommand { get { return oSaveCommand; } }
        #endregion

        #region --- Public methods
        public virtual void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM)
        {
        } // HandleLevelItemColorChanged

        public virtual ZoneType SelectedZoneType { get { return oSelectedZoneType; } set { oSelectedZoneType = value; OnPropertyChanged("SelectedZoneType"); } }

        /// <summary>
        /// Set to true if this window shall show IFC-data
        /// </summary>
        public virtual bool ShowIfcColumns
        {
            set
            {
                // Setting the same value again does nothing, which avoids a needless save and
                // reload of the layout.
                if (lShowIfcColumns == value)
                    return;

                // The current layout is saved before the manager is replaced, so column changes
                // the user made in the old view are kept.
                oColumnDefinitions.Save(oColumnDefinitions.ColumnCollection);
                lShowIfcColumns = value;
                oColumnDefinitions = CreateLevelItemColumnsCollection(lShowIfcColumns);
                oColumnDefinitions.Load();
                // The view must rebind to the new manager; the old instance is no longer
                // referenced here.
                OnPropertyChanged("ColumnDefinitions");
            } // set
        } // ShowIfcColumns

        public virtual void CleanUpViewModels()
        {
            // Returns early when no rows have been built yet.
            if (Empty(Vulcan.__Usual.op_Implicit(oAllZoneVMs)))
                return;

            for (uint i = 0; i <= (uint)(oAllZoneVMs.Count - 1); i++)
            {
                LevelItemAreaViewModel oLevelItemVM = oAllZoneVMs[(int)i];
                // Only zone rows have a subscription; the summary row at index 0 is skipped by the
                // type check.
                if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLevelItemVM), "ZONEVIEWMODEL"))
                    (oLevelItemVM as ZoneViewModel).Zone.PropertyChanged -= oZoneChangedEventHandler;
            } // i
        } // CleanUpViewModels

        public virtual void HandleSelectedLevelItemsChanged()
        {
            bool lFound = false;

            // The selection is rebuilt from each row's IsSelected flag on every call.
            LoadSelectedZoneVMs();
            if (oSelectedZoneVMs.Count == 0)
                return;

            // lFound marks the case of exactly one selected row while the IFC property window is
            // enabled.
            if (oSelectedZoneVMs.Count == 1 && lShowIfcPropertyWindow)
                lFound = true;

            // The remaining work runs only when IFC columns are shown and either the viewer is
            // enabled or the single-selection case above holds.
            if (!lShowIfcColumns || (!lShowIfcViewer && !lFound))
                return;

            for (uint i = 0; i <= (uint)(oSelectedZoneVMs.Count - 1); i++)
            {
                LevelItemAreaViewModel oLevelItemVM = oSelectedZoneVMs[(int)i];
                if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oLevelItemVM), "ZONETYPEVIEWMODEL"))
                    return;
            } // i
        } // HandleSelectedLevelItemsChanged

        public virtual bool Load(LevelItem oItem)
        {
            // The cast throws InvalidCastException if the item is not a ZoneType, so callers must
            // pass zone types only.
            SelectedZoneType = (ZoneType)oItem;
            RefreshListView(oSelectedZoneType);

            return true;
        } // Load

        public virtual void NotifyViewFilterSaved()
        {
            // Raising this again makes bindings re-read the selected type after a view filter is
            // saved.
            OnPropertyChanged("SelectedZoneType");
        } // NotifyViewFilterSaved

        public virtual void ShowIfcData(bool lShow)
        {
            ShowIfcColumns = lShow;

            if (!lShow)
            {
                // Hiding IFC data also turns off both IFC display flags, so
                // HandleSelectedLevelItemsChanged stops at its early return.
                lShowIfcPropertyWindow = false;
                lShowIfcViewer = false;
            }
        } // ShowIfcData
        #endregion

        #region --- Private methods
        private void LoadSelectedZoneVMs()
        {
            oSelectedZoneVMs.Clear();

            // Callers need a prior Load: the list always holds the summary row from then on, so
            // Count - 1 cannot wrap here.
            for (uint i = 0; i <= (uint)(oAllZoneVMs.Count - 1); i++)
            {
                LevelItemAreaViewModel oLevelItemVM = oAllZoneVMs[(int)i];

                if (oLevelItemVM.IsSelected)
                    oSelectedZoneVMs.Add(oLevelItemVM);
            } // i
        } // LoadSelectedZoneVMs

        private void RefreshListView(ZoneType oZoneType)
        {
            // Handlers must be removed before the list is replaced; afterwards the old zones can
            // no longer be reached, and their changes would keep raising events into this view
            // model.
            CleanUpViewModels();
            oAllZoneVMs = new List<LevelItemAreaViewModel>();
            oAllZoneVMTable = new Dictionary<string, ZoneViewModel>();

            // The summary row is added first so that it always sits at index 0, which the type
            // checks elsewhere depend on.
            ZoneTypeViewModel oZoneTypeVM = new ZoneTypeViewModel(this);
            oAllZoneVMs.Add(oZoneTypeVM);

            // A type with no zones shows only the summary row; no query runs and SumData is not
            // called.
            if (!oZoneType.HasChildren)
            {
                OnPropertyChanged("LevelItemVMs");
                return;
            } // Children

            uint i, iLen;

            iLen = (uint)oZoneType.Children.Count;
            // The loop counts from 1 to Count and reads element i - 1, so every child from index 0
            // to Count - 1 is visited once.
            for (i = 1u; i <= iLen; i++)
            {
                Zone oZone = (Zone)Vulcan.__Usual.ToObject(oZoneType.Children.__GetElement((int)i - 1));
                // Each zone is subscribed before its row is created, so later edits reach
                // ZonePropertyChanged.
                oZone.PropertyChanged += oZoneChangedEventHandler;
                ZoneViewModel oZoneVM = new ZoneViewModel(this, oZone);
                oAllZoneVMs.Add(oZoneVM);
                // Dictionary.Add throws ArgumentException on a duplicate key, so zone names must
                // be unique within one zone type.
                oAllZoneVMTable.Add(oZone.Name, oZoneVM);
            } // i

            // Hämta rumsinformation
            string zone = "";
            string sql = "SELECT * FROM zone_type_sums(?,?) ORDER BY 1";
            // The two positional parameters are the zone type name and the project number, in that
            // order.
            Vo.Library.SQLQuery oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, sql,
                    new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oZoneType.Name, (Vulcan.__Usual)oProject.Number }), (Vulcan.__Usual)false);
            // On a failed query or an empty result, the zone rows keep their defaults and SumData
            // is skipped, but the view is still notified.
            if (!oSQLQuery.Success || oSQLQuery.EOF)
            {
                oSQLQuery.Close();
                OnPropertyChanged("LevelItemVMs");
                return;
            } // Stop

            while (!oSQLQuery.EOF)
            {
                zone = oSQLQuery.FieldGetStringByName("zone");
                // Result rows whose zone name matches no child of this type are skipped.
                if (oAllZoneVMTable.ContainsKey(zone))
                {
                    ZoneViewModel oZoneVM = oAllZoneVMTable[zone];
                    // The designed net area is read from the column named sum_aqtual. It and the
                    // programmed net area pass through FromDBToDecimal; the gross value is
                    // assigned as read.
                    oZoneVM.DesignedNetArea = Library.Functions.FromDBToDecimal(oSQLQuery.FieldGetDecimalByName("sum_aqtual"));
                    oZoneVM.ProgrammedNetArea = Library.Functions.FromDBToDecimal(oSQLQuery.FieldGetDecimalByName("sum_programmed"));
                    oZoneVM.RoomCount = oSQLQuery.FieldGetIntByName("no_rooms");
                    oZoneVM.StandardRoomCount = oSQLQuery.FieldGetIntByName("no_std_rooms");
                    oZoneVM.ProgrammedGrossArea = oSQLQuery.FieldGetDecimalByName("sum_programmed_gross");
                }
                oSQLQuery.Skip(1);
            }
            oSQLQuery.Close();
            // SumData is called only after every matching row has been copied in, so it sees the
            // final zone values.
            oZoneTypeVM.SumData();

            OnPropertyChanged("LevelItemVMs");
        } // RefreshListView

        private void RefreshListViewFromCommand(object oParam)
        {
            RefreshListView(oSelectedZoneType);
        } // RefreshListViewFromCommand

        private void ZonePropertyChanged(object oSender, PropertyChangedEventArgs e)
        {
            // Any zone property change refreshes the rows binding, not only color changes.
            OnPropertyChanged("LevelItemVMs");

            // Only a color change is saved immediately; other edits wait for the save command.
            if (e.PropertyName != "Color")
                return;

            if (IsInstanceOf(oSender, "ZONE"))
            {
                Zone oZone = (Zone)oSender;
                // The type check keeps the cast from throwing when the sender is not a Zone.
                oZone.Save();
            }

            HandleSelectedLevelItemsChanged();
        } // ZonePropertyChanged

        private void SaveZoneType(object oParam)
        {
            oSelectedZoneType.Save();

            // Index 0 is skipped by the type check, since the zone type itself was saved just
            // above. The Count > 0 guard protects the unsigned loop bound, as in HasChanged.
            if (oAllZoneVMs.Count > 0)
            {
                for (uint i = 0; i <= (uint)(oAllZoneVMs.Count - 1); i++)
                {
                    if (IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oAllZoneVMs[(int)i]), "ZONEVIEWMODEL") && oAllZoneVMs[(int)i].HasChanged)
                        oAllZoneVMs[(int)i].Save();
                } // i
            } // Count
        } // SaveZoneType
        #endregion
    } // ZoneTypeDetailViewModel
}
