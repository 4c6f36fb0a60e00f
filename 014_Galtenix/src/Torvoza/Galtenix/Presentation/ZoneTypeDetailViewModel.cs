/*
 * Drives a detail view for one zone type: it builds a grid row list with one summary row for the
 * type followed by one row per child zone, and fills the rows with room counts and area sums from
 * the database. When the project has EDM data it also links each zone to IFC spaces and adds up
 * their area. Load sets the selected type and rebuilds the rows through RefreshListView, which
 * first detaches the zone change handler from the previous rows. Flags copied from the room view
 * window decide which columns exist and whether selecting rows highlights spaces in the IFC viewer
 * or fills the property window. The edit and save commands are enabled only while the user's room
 * rights allow editing.
 */
using ZoneTypeDetailWindow = renraVo.ZoneTypeDetailWindow;
using ZoneTypeViewModel = renraVo.ZoneTypeViewModel;
namespace Torvoza.Galtenix.Presentation
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using global::Frontend.Controls.WPF.GridListView;
    using global::Frontend.Infrastructure.Commands;
    using global::Frontend.WPF.ViewModel;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.ProjectLibrary.IFC;
    using Torvoza.RoomClient;
    using Vo.Library;
    using Vulcan;
    using VulcanRTFuncs;
    using Infrastructure.Data;

    public class ZoneTypeDetailViewModel : ViewModelBase, IMainAreaViewModel
    {
        private Project oProject;
        private ZoneTypeDetailWindow oDetailWindow;
        private RoomViewWindow oRoomViewWindow;
        private ZoneType oSelectedZoneType;
        /// <summary>
        /// Grid rows; after RefreshListView index 0 holds the ZoneTypeViewModel summary row and the
        /// zone rows follow in child order. It stays null until the first refresh.
        /// </summary>
        private List<LevelItemAreaViewModel> oAllZoneVMs;
        private List<LevelItemAreaViewModel> oSelectedZoneVMs = new List<LevelItemAreaViewModel>();
        /// <summary>
        /// Zone rows keyed by zone name, used to match query result rows to their view model;
        /// rebuilt together with the row list.
        /// </summary>
        private Dictionary<string, ZoneViewModel> oAllZoneVMTable;
        /// <summary>
        /// Kept as one delegate instance so RefreshListView can attach it to each zone and
        /// CleanUpViewModels can detach the same handler later.
        /// </summary>
        private PropertyChangedEventHandler oZoneChangedEventHandler;

        private bool lShowIfcColumns;
        private bool lShowIfcPropertyWindow;
        private bool lShowIfcViewer;
        
        private DelegateCommand oBuildLevelItemVMsCommand;
        private DelegateCommand oEditRfpElementsCommand;
        private DelegateCommand oSaveCommand;

        private ZoneTypeViewModel oZoneTypeVM;
        private GridListViewColumnDefinitionsManager oColumnDefinitions;

        /// <summary>
        /// The IFC flags are copied once from the room view window and later change only through
        /// ShowIfcData. The columns are built after the flags are set because Key and the IFC
        /// columns depend on lShowIfcColumns, and Load runs after creation so any stored layout for
        /// that key is applied.
        /// </summary>
        public ZoneTypeDetailViewModel(Project oProject, ZoneTypeDetailWindow oDetailWindow, RoomViewWindow oRoomViewWindow)
        {
            this.oProject = oProject;
            this.oDetailWindow = oDetailWindow;
            this.oRoomViewWindow = oRoomViewWindow;
            this.oZoneChangedEventHandler = new PropertyChangedEventHandler(this.ZonePropertyChanged);

            this.lShowIfcColumns = this.oRoomViewWindow.ShowIfcDataView;
            this.lShowIfcPropertyWindow = this.oRoomViewWindow.ShowIfcPropertyWindow;
            this.lShowIfcViewer = this.oRoomViewWindow.ShowIfcViewer;

            this.oBuildLevelItemVMsCommand = new DelegateCommand(this.RefreshListViewFromCommand);
            this.oEditRfpElementsCommand = new DelegateCommand(this.EditRfpElements, this.CanEditZoneType);
            this.oSaveCommand = new DelegateCommand(this.SaveZoneType, this.CanEditZoneType);

            this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
            this.oColumnDefinitions.Load();
        }

        /// <summary>
        /// A new array is returned on each read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public virtual string[] ClassificationTypes => new string[] {
                "Space Category (BOMA)",
                "Space Category (Owner)",
                "Space Occupant Organization Billing ID",
                "Space Occupant Organization ID",
                "Space Occupant Sub-Organization ID",
                "Space Type (Owner)" };

        /// <summary>
        /// Reports false when no zone type is selected, even if rows exist. Otherwise the type's
        /// own flag is checked first, then each row; the type test skips the summary row, so only
        /// zone rows count.
        /// </summary>
        public virtual bool HasChanged
        {
            get
            {
                if (Functions.Empty(__Usual.op_Implicit(this.oSelectedZoneType)))
                {
                    return false;
                }

                if (this.oSelectedZoneType.HasChanged)
                {
                    return true;
                }

                if (oAllZoneVMs.Count > 0)
                {
                    for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
                    {
                        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oAllZoneVMs[i]), "ZONEVIEWMODEL") && oAllZoneVMs[i].HasChanged)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// The two keys keep the column sets with and without the three IFC columns under different
        /// names in the column manager.
        /// </summary>
        public virtual string Key => this.lShowIfcColumns ? "ZoneTypeDetailWindow_With_Ifc" : "ZoneTypeDetailWindow";

        private bool CanEditZoneType(object oParam)
        {
            return this.IsNotReadOnly;
        }

        public virtual DelegateCommand BuildLevelItemVMsCommand => this.oBuildLevelItemVMsCommand;

        public virtual GridListViewColumnDefinitionsManager ColumnDefinitions => this.oColumnDefinitions;

        /// <summary>
        /// An AdmRights value of 0 or 1 shows the button, while 2 or more hides it, so it keeps its
        /// space in the layout.
        /// </summary>
        public virtual Visibility EditButtonVisibility
        {
            get
            {
                return ((int)oProject.User.AdmRights > 1 ? Visibility.Hidden : Visibility.Visible);
            }
        }

        public virtual DelegateCommand EditRfpElementsCommand => this.oEditRfpElementsCommand;

        private void RefreshListViewFromCommand(object oParam)
        {
            this.RefreshListView(this.oSelectedZoneType);
        }
        /// <summary>
        /// A RoomRights value of 0 or 1 allows editing and 2 or more is read-only. This gates both
        /// commands and makes the classification and color columns editable.
        /// </summary>
        public virtual bool IsNotReadOnly
        {
            get
            {
                return (int)this.oProject.User.RoomRights <= 1;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return !this.IsNotReadOnly;
            }
        }
        public virtual List<LevelItemAreaViewModel> LevelItemVMs => this.oAllZoneVMs;

        /// <summary>
        /// Builds nine base columns at positions 1 to 9, and the three IFC columns at positions 10
        /// to 12 only when the flag is set. Each name, such as "RoomCount", is the row view model
        /// property the column shows.
        /// </summary>
        private GridListViewColumnDefinitionsManager CreateLevelItemColumnsCollection(bool lShowIfcColumns)
        {
            GridListViewColumnDefinitionsManager manager = new GridListViewColumnDefinitionsManager(Key);
            GridListColumnDefinition item = new GridListColumnDefinition("Label", Language.GetLang("LANG_ZONE"))
            {
                DefaultWidth = 250,
                DefaultPosition = 1,
                CurrentPosition = 1,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_NAME")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("ClassificationReference", Language.GetLang("LANG_CLASSIFICATION_REFERENCE"))
            {
                DefaultWidth = 120,
                DefaultPosition = 2,
                CurrentPosition = 2,
                HelpText = Language.GetLang("LANG_CLASSIFICATION_REFERENCE_TOOLTIP"),
                VisibilityPath = "ClassificationReferenceVisibility"
            };
            // Editable users pick a classification from a combo box; read-only users get the
            // column's default format.
            if (this.IsNotReadOnly)
            {
                item.DataFormat = ListViewColumnDataFormat.ComboBox;
            }
            manager.Add(item);

            item = new GridListColumnDefinition("RoomCount", Language.GetLang("LANG_NO_ROOMS"), ListViewColumnDataFormat.Integer, 70, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 3,
                CurrentPosition = 3,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_ROOM_COUNT")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("StandardRoomCount", Language.GetLang("LANG_NO_STD_ROOMS"), ListViewColumnDataFormat.Integer, 70, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 4,
                CurrentPosition = 4,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_STD_ROOM_COUNT")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("ProgrammedNetArea", Language.GetLang("LANG_SUM_PROGRAMMED"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 5,
                CurrentPosition = 5,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("ProgrammedGrossArea", Language.GetLang("LANG_PROGRAMMED_GROSS"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 6,
                CurrentPosition = 6,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED_GROSS")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("DesignedNetArea", Language.GetLang("LANG_SUM_AREA"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 7,
                CurrentPosition = 7,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_DESIGNED")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("DiffDesignedNetProgrammedNetArea", Language.GetLang("LANG_DIFF_DESIGNED_PROGRAMMED"), ListViewColumnDataFormat.Decimal, 120, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 8,
                CurrentPosition = 8,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_DIFF_DESIGNED_PROGRAMMED")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("Color", Language.GetLang("LANG_COLOR"), ListViewColumnDataFormat.Color, 60, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 9,
                CurrentPosition = 9,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_COLOR")
            };
            // The color picker is offered only when editing is allowed; otherwise the color is
            // only displayed.
            if (this.IsNotReadOnly)
            {
                item.DataFormat = ListViewColumnDataFormat.ColorPicker;
            }
            manager.Add(item);

            // Without IFC columns the manager ends at position 9.
            if (!lShowIfcColumns)
            {
                return manager;
            }

            item = new GridListColumnDefinition("IfcSpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.Integer, 80, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 10,
                CurrentPosition = 10,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_IFC_SPACE_COUNT")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("BimArea", Language.GetLang("LANG_BIM_AREA"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 11,
                CurrentPosition = 11,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_BIM_AREA")
            };
            manager.Add(item);

            item = new GridListColumnDefinition("DiffBimProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED"), ListViewColumnDataFormat.Decimal, 120, ListViewColumnIncludeOption.OnPageLoad)
            {
                DefaultPosition = 12,
                CurrentPosition = 12,
                HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_DIFF_BIM_PROGRAMMED")
            };
            manager.Add(item);

            return manager;
        }

        public virtual DelegateCommand SaveCommand => this.oSaveCommand;

        public virtual void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM)
        {
        }

        /// <summary>
        /// The setter raises the change event even when the same type is assigned again.
        /// </summary>
        public virtual ZoneType SelectedZoneType
        {
            get
            {
                return this.oSelectedZoneType;
            }
            set
            {
                this.oSelectedZoneType = value;
                this.OnPropertyChanged("SelectedZoneType");
            }
        }

        /// <summary>
        /// Colors the IFC spaces of every zone row in that zone's own color; the summary row has no
        /// spaces of its own and is skipped. Nothing happens when the viewer flag is off or no
        /// viewer window is open.
        /// </summary>
        private void HighlightAllZones()
        {
            if (!this.lShowIfcViewer || Functions.Empty(this.oRoomViewWindow.IfcViewerWindow))
            {
                return;
            }

            for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
            {
                if (Functions.IsInstanceOf(oAllZoneVMs[i], "ZONETYPEVIEWMODEL"))
                {
                    continue;
                }
                ZoneViewModel oZoneVM = (ZoneViewModel)oAllZoneVMs[i];
                Zone zone = oZoneVM.Zone;
                __Array aIfcSpaces = oZoneVM.IfcSpaces;
                System.Drawing.Color color = zone.GetSystemDrawingColor(new __Usual[0]);
                this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(aIfcSpaces, color, false);
            }
        }

        /// <summary>
        /// A change of the flag first saves the current layout under the old key, then rebuilds the
        /// columns under the new key and loads that layout. Raising ColumnDefinitions makes the
        /// view rebind to the new manager. Setting the current value again does nothing.
        /// </summary>
        public virtual bool ShowIfcColumns
        {
            set
            {
                if (this.lShowIfcColumns == value)
                {
                    return;
                }
                this.oColumnDefinitions.Save(this.oColumnDefinitions.ColumnCollection);
                this.lShowIfcColumns = value;
                this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
                this.oColumnDefinitions.Load();
                this.OnPropertyChanged("ColumnDefinitions");
            }
        }

        /// <summary>
        /// Must run before the row lists are replaced; otherwise the old zones would keep calling
        /// ZonePropertyChanged. Only zone rows carry the handler, so the summary row is skipped.
        /// </summary>
        public virtual void CleanUpViewModels()
        {
            if (Functions.Empty(__Usual.op_Implicit(oAllZoneVMs)))
            {
                return;
            }

            for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
            {
                LevelItemAreaViewModel oZoneVM = oAllZoneVMs[i];
                if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oZoneVM), "ZONEVIEWMODEL"))
                {
                    ((ZoneViewModel)oZoneVM).Zone.PropertyChanged -= this.oZoneChangedEventHandler;
                }
            }
        }

        /// <summary>
        /// Colors are reset first so the previous highlight disappears even when the new selection
        /// is empty or the IFC view is off. The local flag narrows the field: the property window
        /// is filled only for a single selected row, so selecting 3 rows with the property window
        /// on and the viewer off returns at the next check.
        /// </summary>
        public virtual void HandleSelectedLevelItemsChanged()
        {
            int index;
            bool lShowIfcPropertyWindow = false;

            if (!Functions.Empty(this.oRoomViewWindow.IfcViewerWindow))
            {
                this.oRoomViewWindow.IfcViewerWindow.ResetAllObjectColors();
            }

            this.LoadSelectedZoneVMs();

            if (this.oSelectedZoneVMs.Count == 0)
            {
                return;
            }

            if (this.oSelectedZoneVMs.Count == 1 && this.lShowIfcPropertyWindow)
            {
                lShowIfcPropertyWindow = true;
            }

            // Returns when the IFC columns are hidden, or when there is neither a viewer to
            // highlight nor a property window to fill.
            if (!this.lShowIfcColumns || (!this.lShowIfcViewer && !lShowIfcPropertyWindow))
            {
                return;
            }

            // The selected list keeps row order and the summary row is at index 0, so a selected
            // summary row comes first. The loop then highlights all zones and stops before
            // handling any single zone.
            for (index = 0; index <= oSelectedZoneVMs.Count - 1; index++)
            {
                LevelItemAreaViewModel oZoneVM = oSelectedZoneVMs[index];
                if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oZoneVM), "ZONETYPEVIEWMODEL"))
                {
                    this.HighlightAllZones();
                    break;
                }

                ZoneViewModel zoneVM = (ZoneViewModel)oZoneVM;
                this.HighlightSelectedZone(zoneVM);
                if (lShowIfcPropertyWindow)
                {
                    this.oRoomViewWindow.IfcPropertiesWindow.FillByIfcObjects(zoneVM.IfcSpaces);
                }
            }
        }

        /// <summary>
        /// The item must be a ZoneType, since the cast throws otherwise. The method then rebuilds
        /// all rows and reports true.
        /// </summary>
        public virtual bool Load(LevelItem oItem)
        {
            this.SelectedZoneType = (ZoneType)oItem;
            this.RefreshListView(this.oSelectedZoneType);
            return true;
        }

        /// <summary>
        /// Re-raising SelectedZoneType makes bindings read the type again after a filter was saved.
        /// </summary>
        public virtual void NotifyViewFilterSaved()
        {
            this.OnPropertyChanged("SelectedZoneType");
        }

        /// <summary>
        /// Hiding IFC data also turns off the viewer and property window flags; showing it again
        /// does not turn them back on.
        /// </summary>
        public virtual void ShowIfcData(bool lShow)
        {
            ShowIfcColumns = lShow;
            if (!lShow)
            {
                this.lShowIfcPropertyWindow = false;
                this.lShowIfcViewer = false;
            }
        }

        private void HighlightSelectedZone(ZoneViewModel oZoneVM)
        {
            if (this.lShowIfcViewer && !Functions.Empty(this.oRoomViewWindow.IfcViewerWindow))
            {
                Zone zone = oZoneVM.Zone;
                __Array aIfcSpaces = oZoneVM.IfcSpaces;
                System.Drawing.Color color = zone.GetSystemDrawingColor(new __Usual[0]);
                this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(aIfcSpaces, color, false);
            }
        }

        /// <summary>
        /// Rebuilds the selection from the rows' IsSelected flags and keeps their order, which
        /// HandleSelectedLevelItemsChanged relies on.
        /// </summary>
        private void LoadSelectedZoneVMs()
        {
            this.oSelectedZoneVMs.Clear();
            for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
            {
                LevelItemAreaViewModel oZoneVM = oAllZoneVMs[i];
                if (oZoneVM.IsSelected)
                {
                    this.oSelectedZoneVMs.Add(oZoneVM);
                }
            }
        }

        /// <summary>
        /// The union collects the rooms of each zone of the type in this project from two sources:
        /// rooms whose standard room is mapped to the zone and whose rfp_type is '2' or '3', and
        /// rooms mapped to the zone directly. UNION drops duplicate rows, so a room reached both
        /// ways is added once per zone. The four parameters fill the placeholders in order: type
        /// name, project number, type name, project number.
        /// </summary>
        private void LoadBimAreas(ZoneType oZoneType)
        {
            string lRoom = "";
            string roomQuery = "";
            roomQuery = "SELECT z.name, room_func_no FROM zone z LEFT JOIN zone_std_room_map sm ON sm.zone = z.name AND sm.zone_type = z.zone_type JOIN room r ON ((sm.room=r.rfp_standard_room AND (r.rfp_type = '2' OR r.rfp_type='3'))) JOIN room_function_structure f ON (r.level=f.id)  WHERE z.zone_type=? AND f.project_id=? UNION SELECT z.name, room_func_no FROM zone z LEFT JOIN zone_room_map zm ON zm.zone = z.name AND zm.zone_type = z.zone_type JOIN room r ON (zm.room = r.id) JOIN room_function_structure f ON (r.level=f.id) WHERE z.zone_type= ? AND f.project_id=?";
            SQLQuery queryZoneRooms = new SQLQuery(oProject.Connection, roomQuery,
                new __Array(new __Usual[] { oZoneType.Name, oProject.Number, oZoneType.Name, oProject.Number }));
            // With no rooms at all, no IFC spaces are looked up and IfcSpaceCount and BimArea keep
            // the values the rows already have.
            if (!queryZoneRooms.Success || queryZoneRooms.EOF)
            {
                queryZoneRooms.Close();
                return;
            }

            ZoneViewModel currentzonevm;
            while (!queryZoneRooms.EOF)
            {
                lRoom = queryZoneRooms.FieldGetStringByName("name");
                // Result rows for zone names that have no row in the grid are skipped.
                if (this.oAllZoneVMTable.ContainsKey(lRoom))
                {
                    currentzonevm = this.oAllZoneVMTable[lRoom];
                    currentzonevm.AddRoom((string)queryZoneRooms.FieldGetByName("room_func_no"));
                }
                queryZoneRooms.Skip(1);
            }

            // Runs over the same row list as above; the summary row is skipped because only zone
            // rows have rooms.
            var oRoomReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
            var nLastRow = this.LevelItemVMs.Count - 1;
            for (int i = 0; i <= nLastRow; i++)
            {
                if (Functions.IsInstanceOf(oAllZoneVMs[i], "ZONETYPEVIEWMODEL"))
                {
                    continue;
                }

                currentzonevm = (ZoneViewModel)this.LevelItemVMs[i];
                currentzonevm.IfcSpaces = oRoomReader._GetSpacesForRooms(currentzonevm.Rooms);
                __Array aIfcSpaces = currentzonevm.IfcSpaces;
                int nSpaces = (int)Functions.ALen(aIfcSpaces);
                // BimArea is added to, not replaced. This relies on the rows being fresh from
                // RefreshListView, so a second call on the same rows would add each area twice.
                currentzonevm.IfcSpaceCount = nSpaces;
                // The counter runs from 1 to the array length, while __GetElement is zero-based,
                // hence the nSpace - 1.
                int nSpace = 1;
                while (nSpace <= nSpaces)
                {
                    IfcSpace oSpace = (IfcSpace)__Usual.ToObject(aIfcSpaces.__GetElement(nSpace - 1));
                    currentzonevm.BimArea += global::Library.Functions.FromFloatToSystemDecimal(oSpace.GetProperty(new __Symbol("ACTUALSQM")));
                    nSpace += 1;
                }
            }
        }

        /// <summary>
        /// The rows are rebuilt in a set order: old handlers detached, the summary row added, one
        /// row per child zone, sums read from the database, BIM areas added, and then the summary
        /// row totals the zone rows. A type without children, or a sums query that fails or returns
        /// nothing, returns early with the zones unfilled and SumData not called.
        /// </summary>
        private void RefreshListView(ZoneType oZoneType)
        {
            string cZoneRef = "";
            string cQuery = "";

            this.CleanUpViewModels();
            this.oAllZoneVMs = new List<LevelItemAreaViewModel>();
            this.oAllZoneVMTable = new Dictionary<string, ZoneViewModel>();

            //add one viewmodel for zonetype.
            ZoneTypeViewModel oZoneTypeVM = new ZoneTypeViewModel(this);
            // Added before any zone so the summary row is always at index 0.
            this.oAllZoneVMs.Add(oZoneTypeVM);

            if (!oZoneType.HasChildren)
            {
                this.OnPropertyChanged("LevelItemVMs");
                return;
            }

            // Children is 1-based in this loop, converted with nChild - 1 for __GetElement.
            for (uint nChild = 1u; nChild <= checked((uint)oZoneType.Children.Count); nChild += 1u)
            {
                Zone oZone = (Zone)__Usual.ToObject(oZoneType.Children.__GetElement(unchecked((int)nChild) - 1));
                // Each zone change then refreshes the grid through ZonePropertyChanged.
                oZone.PropertyChanged += this.oZoneChangedEventHandler;
                ZoneViewModel oZoneVM = new ZoneViewModel(this, oZone);
                this.oAllZoneVMs.Add(oZoneVM);
                // Add throws on a duplicate key, so two child zones with the same name would stop
                // the refresh here.
                this.oAllZoneVMTable.Add(oZone.Name, oZoneVM);
            }

            //Get sums for zones
            cQuery = "SELECT * FROM zone_type_sums(?,?) ORDER BY 1";
            // One result row per zone; the "zone" column is matched by name against the table, and
            // rows with no match are skipped.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { oZoneType.Name, oProject.Number }), false);
            if (!oQuery.Success || oQuery.EOF)
            {
                oQuery.Close();
                this.OnPropertyChanged("LevelItemVMs");
                return;
            }

            while (!oQuery.EOF)
            {
                cZoneRef = oQuery.FieldGetStringByName("zone");
                if (this.oAllZoneVMTable.ContainsKey(cZoneRef))
                {
                    ZoneViewModel oZoneVM = this.oAllZoneVMTable[cZoneRef];
                    oZoneVM.DesignedNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetDecimalByName("sum_aqtual"));
                    oZoneVM.ProgrammedNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetDecimalByName("sum_programmed"));
                    oZoneVM.RoomCount = oQuery.FieldGetIntByName("no_rooms");
                    oZoneVM.StandardRoomCount = oQuery.FieldGetIntByName("no_std_rooms");
                    oZoneVM.ProgrammedGrossArea = oQuery.FieldGetDecimalByName("sum_programmed_gross");
                }
                oQuery.Skip(1);
            }
            oQuery.Close();
            // IFC spaces and BIM areas are loaded only when the project has EDM data; otherwise
            // those columns keep their defaults.
            if (!Functions.Empty(__Usual.op_Implicit(oProject.EDM)))
            {
                this.LoadBimAreas(oZoneType);
            }
            // Called last so the type totals include every zone's sums and BIM area.
            oZoneTypeVM.SumData();

            this.OnPropertyChanged("LevelItemVMs");
        }

        /// <summary>
        /// Any zone property change refreshes the grid. Only a Color change also saves the zone
        /// right away and re-runs the selection handling, so the viewer shows the new color.
        /// </summary>
        private void ZonePropertyChanged(object oSender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("LevelItemVMs");
            if (e.PropertyName != "Color")
            {
                return;
            }
            // The type test protects the cast for senders that are not zones; such senders still
            // trigger the reselection below.
            if (Functions.IsInstanceOf(oSender, "ZONE"))
            {
                Zone oZone = (Zone)oSender;
                oZone.Save();
            }
            this.HandleSelectedLevelItemsChanged();
        }

        /// <summary>
        /// A new zone type is saved first so the admin window can work with it by name; if that
        /// save fails, no window opens. The window opens modeless, and the detail window is told
        /// about filter changes made in it.
        /// </summary>
        private void EditRfpElements(object oParam)
        {
            if (this.oSelectedZoneType.IsNew && !this.oSelectedZoneType.Save())
            {
                return;
            }
            RfpZoneAdminWindow oWindow = new RfpZoneAdminWindow(this.oProject.ShellWindow, this.oProject);
            oWindow.UserViewTypeChanged(this.oSelectedZoneType.Name);
            oWindow.HideSelect();
            oWindow.NotifyOnChangeInFilter(this.oDetailWindow);
            oWindow.Show();
        }

        /// <summary>
        /// The zone type is saved first, then each zone row whose HasChanged is set; the summary
        /// row is skipped by the type test and unchanged zones are not saved.
        /// </summary>
        private void SaveZoneType(object oParam)
        {
            this.oSelectedZoneType.Save();
            if (oAllZoneVMs.Count > 0)
            {
                for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
                {
                    //Save all changed zones.
                    if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.oAllZoneVMs[i]), "ZONEVIEWMODEL") && oAllZoneVMs[i].HasChanged)
                    {
                        oAllZoneVMs[i].Save();
                    }
                }
            }
        }
    }
}
