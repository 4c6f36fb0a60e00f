/*
 * Backs a WPF window that lists a project's room levels with their programmed, designed and
 * function-planner gross and net areas, and lets the user edit the areas of one selected level.
 * Load stores the chosen level, and RefreshListView rebuilds the level tree through the room
 * manager, loads area data for it into a GrossNetAreaManager and wraps each level in a view model.
 * UpdateVisibleLevelItemVMs then filters those rows by the chosen function-structure depth. When
 * the selection changes, HandleSelectedLevelItemsChanged asks whether to save unsaved edits, moves
 * its change subscriptions to the newly selected item and its area data, and raises notifications
 * so the bound area properties read the new data. Grid columns come from a definitions manager
 * whose saved layout key depends on whether IFC columns are shown.
 */
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Images;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Languages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;

namespace Torvoza.RoomClient
{
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public partial class RoomLevelAreaViewModel : ViewModelBase, IMainAreaViewModel
  {
    private Project oProject;

    private RoomViewWindow oRoomViewWindow;

    private RoomManager oRoomManager;

    /// <summary>
    /// Level passed to Load. Whether it is a ROOMLEVELTOPITEM or a ROOMLEVEL decides which levels
    /// RefreshListView shows, and whether the top item and non-matching spaces rows can appear.
    /// </summary>
    private AbstractRoomLevel oLoadedRoomLevel;

    private __Array aIfcSpacesNotMatchingRooms;

    /// <summary>
    /// Every view model built by the last RefreshListView, with the top item first when present.
    /// UpdateVisibleLevelItemVMs filters it into oVisibleLevelItemVMs, and GetRoomLevelViewModel
    /// searches it.
    /// </summary>
    private List<LevelItemAreaViewModel> oAllLevelItemVMs;

    /// <summary>
    /// Visible items whose IsSelected is set, refilled by LoadSelectedLevelItemVMs. Only a count of
    /// exactly one gives a current item.
    /// </summary>
    private List<LevelItemAreaViewModel> oSelectedLevelItemVMs;

    /// <summary>
    /// Subset of oAllLevelItemVMs exposed as LevelItemVMs. Each update replaces it with a new list
    /// instead of editing it.
    /// </summary>
    private List<LevelItemAreaViewModel> oVisibleLevelItemVMs;

    /// <summary>
    /// Chooses both the column set and the layout Key. It changes only through ShowIfcColumns, so
    /// the layout under the old key is saved first.
    /// </summary>
    private bool lShowIfcColumns;

    private bool lShowIfcPropertyWindow;

    private bool lShowIfcViewer;

    /// <summary>
    /// Kept in fields so the same delegate instances that HandleSelectedLevelItemsChanged attaches
    /// to the current area data and item can be detached again.
    /// </summary>
    private PropertyChangedEventHandler oAreaDataChangedEventHandler;

    private PropertyChangedEventHandler oLevelItemVMChangedEventHandler;

    private DelegateCommand oBuildLevelItemVMsCommand;

    private DelegateCommand oSaveCommand;

    private bool lHasAnyChildren;

    private bool lHasLevelChildren;

    private ObservableCollection<string> oFunctionStructureNames;

    /// <summary>
    /// 1-based position of the selected function-structure name. Room level rows with a greater
    /// Depth are hidden.
    /// </summary>
    private int nSelectedFunctionStructureDepth;

    /// <summary>
    /// Toggled through ShowRoomLevelTopItem. RefreshListView uses its own local of the same name,
    /// computed from the loaded level instead.
    /// </summary>
    private bool lShowRoomLevelTopItem;

    private GrossNetAreaManager oAreaManager;

    /// <summary>
    /// The single selected item, of any view model kind. It is null unless exactly one visible item
    /// is selected.
    /// </summary>
    private LevelItemAreaViewModel oCurrentLevelItemVM;

    /// <summary>
    /// Set only when the single selected item is a RoomLevelViewModel. The area data beside it is
    /// the manager's entry for that level's ID, and every area property below reads and writes
    /// through it.
    /// </summary>
    private RoomLevelViewModel oCurrentRoomLevelVM;

    private GrossNetAreaData oCurrentAreaData;

    private Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager oColumnDefinitions;

    /// <summary>
    /// Colour last set on a non-matching spaces row, starting from
    /// NonMatchingSpacesViewModel.DefaultColor.
    /// </summary>
    private string cNonMatchingSpacesColor = "";
    private string cSelectedFunctionStructureName = "";

    /// <summary>
    /// Builds no rows: the list fields stay null until Load calls RefreshListView. The column
    /// manager is created while lShowIfcColumns is still false, so it registers the key without the
    /// IFC suffix.
    /// </summary>
    public RoomLevelAreaViewModel(Project oProject, RoomViewWindow oRoomViewWindow)
    {
      this.oProject = oProject;
      this.oRoomViewWindow = oRoomViewWindow;
      this.oRoomManager = (RoomManager) this.oProject.RoomManager;
      this.oAreaDataChangedEventHandler = new PropertyChangedEventHandler(this.AreaDataPropertyChanged);
      this.oLevelItemVMChangedEventHandler = new PropertyChangedEventHandler(this.LevelItemVMPropertyChanged);
      this.cNonMatchingSpacesColor = NonMatchingSpacesViewModel.DefaultColor;
      this.oSelectedLevelItemVMs = new List<LevelItemAreaViewModel>();
      this.oBuildLevelItemVMsCommand = new DelegateCommand(new Action<object>(this.RefreshListView));
      this.oSaveCommand = new DelegateCommand(new Action<object>(this.SaveRoomLevel));
      this.lShowRoomLevelTopItem = true;
      this.oFunctionStructureNames = RoomLevel.GetRoomFunctionStructureNamesCollection(this.oProject);
      if (this.oFunctionStructureNames != null && this.oFunctionStructureNames.Count > 0)
      {
        // Defaults to the deepest structure. With three names, the depth becomes 3 and the third
        // name is selected. With none, the depth stays 0 and the name stays empty.
        this.nSelectedFunctionStructureDepth = this.oFunctionStructureNames.Count;
        this.cSelectedFunctionStructureName = this.oFunctionStructureNames[this.nSelectedFunctionStructureDepth - 1];
      }
      this.oAreaManager = new GrossNetAreaManager();
      this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
      this.oColumnDefinitions.Load();
    }

    /// <summary>
    /// Rebuilds the whole project level tree on each call under a fresh top item with ID 0 and
    /// computes its area data. It then chooses which levels to wrap, builds their view models,
    /// refilters the list and redoes the selection handling.
    /// </summary>
    private void RefreshListView(object oParam)
    {
      // True only when the whole project was loaded. In that case, the top item row is added and
      // summed at the end.
      bool lShowRoomLevelTopItem = Functions.IsInstanceOfUsual((__Usual) (object) this.oLoadedRoomLevel, "ROOMLEVELTOPITEM");
      __Array all_levels = new __Array(new __Usual[0]);
      RoomLevelTopItem rlti = new RoomLevelTopItem(0, this.oProject.Name, this.oProject);
      // Fills rlti with the project's levels through an area-aware item factory. The one-element
      // array holds the project number.
      this.oRoomManager._BuildLevelTree((LevelItemFactory) new RoomLevelTopItemAreaFactory(this.oProject), new __Array(new __Usual[] { (__Usual) this.oProject.Number }), (LevelItem) rlti);
      this.oAreaManager.Load((AbstractRoomLevel) rlti);
      // Area data for ID 0, the fresh top item, is computed before any view model reads it.
      this.oAreaManager.GetAreaData(0).ComputeAreaData();
      if (lShowRoomLevelTopItem)
        rlti.RecursiveGetChildrenLevelsOfType(all_levels, new __Symbol("ROOMLEVEL"));
      else
      {
        // A single loaded level is looked up by ID in the fresh tree. If it no longer exists, the
        // method returns and leaves the previous rows and selection untouched.
        RoomLevel roomLevel = (RoomLevel) rlti.FindChildByID(this.oLoadedRoomLevel.ID);
        if (roomLevel == null)
          return;
        // all_levels then starts with the loaded level, followed by its descendants.
        all_levels.Add((__Usual) (object) roomLevel);
        roomLevel.RecursiveGetChildrenLevelsOfType(all_levels, new __Symbol("ROOMLEVEL"));
      }
      __Array visible_levels;
      if (Functions.IsInstanceOfUsual((__Usual) (object) this.oLoadedRoomLevel, "ROOMLEVEL"))
      {
        // AScan returns the 1-based position of the first element whose ID matches, or 0 when none
        // does. The checked cast throws OverflowException for a negative ID. Since the loaded
        // level was added first, it is normally found at position 1.
        uint loadedIndex = Functions.AScan((__Usual) all_levels, (__Usual) (Codeblock) new LoadedIdCodeblock(checked ((uint) this.oLoadedRoomLevel.ID)));
        if (loadedIndex != 0U)
        {
          // Converts the 1-based position to a 0-based index. Position 1 reads element 0, which is
          // the loaded level itself.
          RoomLevel prev_parent = (RoomLevel) __Usual.ToObject(all_levels.__GetElement((int) loadedIndex - 1));
          visible_levels = new __Array(new __Usual[0]);
          prev_parent.RecursiveGetChildrenLevelsOfType(visible_levels, new __Symbol("ROOMLEVEL"));
          // The loaded level is pushed onto visible_levels after its own descendants have been
          // gathered.
          Library.Functions.APUsh(visible_levels, (__Usual) (object) prev_parent);
        }
        else
        {
          // Reached when the loaded level is missing from all_levels. An error box is shown and
          // nothing is rebuilt.
          Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_DATA_DELETED"), (Vulcan.VO.Window) this.oRoomViewWindow);
          return;
        }
      }
      else
        visible_levels = all_levels;
      this.oAllLevelItemVMs = new List<LevelItemAreaViewModel>();
      Hashtable hashtable = new Hashtable();
      RoomLevelTopItemViewModel lirAreaViewModel = (RoomLevelTopItemViewModel) null;
      if (lShowRoomLevelTopItem)
      {
        lirAreaViewModel = new RoomLevelTopItemViewModel(this, this.oAreaManager.GetAreaData(rlti.ID), rlti);
        this.oAllLevelItemVMs.Add((LevelItemAreaViewModel) lirAreaViewModel);
      }
      for (uint index = 1U; index <= Functions.ALen(all_levels); ++index)
      {
        RoomLevel roomLevel = (RoomLevel) __Usual.ToObject(all_levels.__GetElement((int) index - 1));
        // Every level in all_levels gets a view model keyed by its ID. Hashtable.Add throws
        // ArgumentException if two levels share an ID. Only the levels in visible_levels are kept
        // below.
        hashtable.Add((object) roomLevel.ID, (object) new RoomLevelViewModel(this, this.oAreaManager.GetAreaData(roomLevel.ID), roomLevel));
      }
      for (uint index = 1U; index <= Functions.ALen(visible_levels); ++index)
      {
        RoomLevel roomLevel = (RoomLevel) __Usual.ToObject(visible_levels.__GetElement((int) index - 1));
        // visible_levels is drawn from the same tree as all_levels, so in both branches above each
        // lookup finds a view model.
        RoomLevelViewModel RoomLevelVM = (RoomLevelViewModel) hashtable[(object) roomLevel.ID];
        this.oAllLevelItemVMs.Add((LevelItemAreaViewModel) RoomLevelVM);
      }
      // Filtering runs before selection handling because LoadSelectedLevelItemVMs reads
      // oVisibleLevelItemVMs.
      this.UpdateVisibleLevelItemVMs();
      this.HandleSelectedLevelItemsChanged();
      if (!lShowRoomLevelTopItem)
        return;
      // lirAreaViewModel is non-null here because it was created under the same flag.
      lirAreaViewModel.SumData();
    }

    /// <summary>
    /// Forwards to the single selected item. With none selected, writes are dropped and reads
    /// return "#FF000000".
    /// </summary>
    public virtual string Color
    {
      set
      {
        if (this.oCurrentLevelItemVM == null)
          return;
        this.oCurrentLevelItemVM.Color = value;
      }
      get => this.oCurrentLevelItemVM != null ? this.oCurrentLevelItemVM.Color : "#FF000000";
    }

    public virtual Visibility CommonPanelVisibility
    {
      // Visible only for a selected room level, not for the top item or non-matching spaces row.
      get => this.oCurrentRoomLevelVM != null ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Re-raises area data changes under this view model's own property names, because the bound
    /// properties delegate to oCurrentAreaData. Lock changes also refresh both enabled flags, which
    /// depend on the locks.
    /// </summary>
    private void AreaDataPropertyChanged(object oSender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "DesignedGrossArea":
          this.OnPropertyChanged("DesignedGrossArea");
          break;
        case "DesignedGrossNetFactor":
          this.OnPropertyChanged("DesignedGrossNetFactor");
          break;
        case "DesignedNetArea":
          this.OnPropertyChanged("DesignedNetArea");
          break;
        case "FunctionPlannerGrossArea":
          this.OnPropertyChanged("FunctionPlannerGrossArea");
          break;
        case "FunctionPlannerGrossNetFactor":
          this.OnPropertyChanged("FunctionPlannerGrossNetFactor");
          break;
        case "FunctionPlannerNetArea":
          this.OnPropertyChanged("FunctionPlannerNetArea");
          break;
        case "LockFunctionPlannerGrossArea":
          this.OnPropertyChanged("LockFunctionPlannerGrossArea");
          this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
          this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
          break;
        case "LockFunctionPlannerGrossNetFactor":
          this.OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
          this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
          this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
          break;
        case "ProgrammedGrossArea":
          this.OnPropertyChanged("ProgrammedGrossArea");
          break;
        case "ProgrammedGrossNetFactor":
          this.OnPropertyChanged("ProgrammedGrossNetFactor");
          break;
        case "ProgrammedNetArea":
          this.OnPropertyChanged("ProgrammedNetArea");
          break;
        // The two sum properties are received but raise no notification here.
        case "SumProgrammedGrossArea":
          break;
        case "SumProgrammedNetArea":
          break;
      }
    }

    public virtual string Key
    {
      get
      {
        // Separate keys keep separate column layouts with and without the IFC columns.
        return !this.lShowIfcColumns ? "RoomLevelAreaWindow" : "RoomLevelAreaWindow_With_Ifc";
      }
    }

    public virtual DelegateCommand BuildLevelItemVMsCommand => this.oBuildLevelItemVMsCommand;

    public virtual ImageSource ExportToExcelIcon
    {
      // Builds a new 16-pixel image from the icon resource on each read.
      get => Frontend.Infrastructure.Images.BitmapExtensions.BitmapToImageSource(VOIcons.GetIcon("IDT_EXCEL", 16));
    }

    public virtual Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager ColumnDefinitions
    {
      get => this.oColumnDefinitions;
    }

    public virtual decimal DesignedGrossArea
    {
      // Every area property follows this pattern: it reads 0 when no room level is selected, and
      // its setter then does nothing. Setters go through the area data's Change methods, except
      // FunctionPlannerNetArea, which assigns directly.
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.DesignedGrossArea : 0M;
      set
      {
        if (this.oCurrentAreaData == null)
          return;
        this.oCurrentAreaData.ChangeDesignedGrossArea(value);
      }
    }

    public virtual decimal FunctionPlannerGrossArea
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.FunctionPlannerGrossArea : 0M;
      set
      {
        if (this.oCurrentAreaData == null)
          return;
        this.oCurrentAreaData.ChangeFunctionPlannerGrossArea(value);
      }
    }

    public virtual bool IsFunctionPlannerGrossAreaEnabled
    {
      // The function-planner gross area is editable only while the gross/net factor is locked, and
      // the factor only while the gross area is locked. With no area data, both locks read true.
      get => this.IsNotReadOnly && this.LockFunctionPlannerGrossNetFactor;
    }

    public virtual bool ShowRoomLevelTopItem
    {
      get => this.lShowRoomLevelTopItem;
      set
      {
        this.lShowRoomLevelTopItem = value;
        this.OnPropertyChanged("ShowRoomLevelTopItem");
        // Only the visible list is refiltered. The top item row can appear only if a whole-project
        // RefreshListView already built it.
        this.UpdateVisibleLevelItemVMs();
      }
    }

    /// <summary>
    /// Reacts only to Color changes. The window's Color is re-raised, and for the non-matching
    /// spaces row its colour is remembered in cNonMatchingSpacesColor.
    /// </summary>
    private void LevelItemVMPropertyChanged(object oSender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Color")
      {
        this.OnPropertyChanged("Color");
        this.HandleLevelItemColorChanged((LevelItemAreaViewModel) oSender);
        if (Functions.IsInstanceOf(oSender, "NONMATCHINGSPACESVIEWMODEL"))
          this.cNonMatchingSpacesColor = ((NonMatchingSpacesViewModel) oSender).Color;
      }
    }

    public virtual decimal DesignedGrossNetFactor
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.DesignedGrossNetFactor : 0M;
    }

    public virtual decimal FunctionPlannerNetArea
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.FunctionPlannerNetArea : 0M;
      set
      {
        if (this.oCurrentAreaData == null)
          return;
        this.oCurrentAreaData.FunctionPlannerNetArea = value;
      }
    }

    public virtual decimal DesignedNetArea
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.DesignedNetArea : 0M;
    }

    /// <summary>
    /// Works depth-first: appends this level's spaces, then recurses into each child in order,
    /// casting every child to RoomLevel. Empty spaces or children arrays are skipped.
    /// </summary>
    private void GetAllSpaces(RoomLevel oRoomLevel, __Array aAllSpaces)
    {
      if (!Functions.Empty((__Usual) oRoomLevel.Spaces))
        Library.Functions.ArrayAdd(aAllSpaces, oRoomLevel.Spaces);
      __Array aChildren = ((LevelItem) oRoomLevel).Children;
      if (!Functions.Empty((__Usual) aChildren))
      {
        // The loop counts 1-based like ALen, so __GetElement receives index - 1.
        int nCount = checked ((int) Functions.ALen(aChildren));
        for (int index = 1; index <= nCount; ++index)
          this.GetAllSpaces((RoomLevel) __Usual.ToObject(aChildren.__GetElement(index - 1)), aAllSpaces);
      }
    }

    public virtual decimal ProgrammedGrossNetFactor
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.ProgrammedGrossNetFactor : 0M;
      set
      {
        if (this.oCurrentAreaData == null)
          return;
        this.oCurrentAreaData.ChangeProgrammedGrossNetFactor(value);
      }
    }

    public virtual bool Load(LevelItem oItem)
    {
      // Must be set before RefreshListView, which reads it to choose between whole-project and
      // single-level display. The result is always true.
      this.oLoadedRoomLevel = (AbstractRoomLevel) oItem;
      this.RefreshListView((object) null);
      return true;
    }

    public virtual decimal FunctionPlannerGrossNetFactor
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.FunctionPlannerGrossNetFactor : 0M;
      set
      {
        if (this.oCurrentAreaData == null)
          return;
        this.oCurrentAreaData.ChangeFunctionPlannerGrossNetFactor(value);
      }
    }

    public virtual decimal ProgrammedGrossArea
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.ProgrammedGrossArea : 0M;
    }

    public virtual ObservableCollection<string> FunctionStructureNames => this.oFunctionStructureNames;

        /// <summary>
        /// Compares the stored room level with the editable area data field by field. Any
        /// difference, or a HasChanged flag on the view model or the level, counts as unsaved. For
        /// example, a stored designed gross area of 120 against 125 in the area data returns true.
        /// The designed value is compared with DesignedGrossAreaNotComputed, not with
        /// DesignedGrossArea.
        /// </summary>
        private bool HasSelectedRoomLevelChanged(params __Usual[] aArgs)
        {
            if (oCurrentRoomLevelVM == null)
                return false;
            if (oCurrentRoomLevelVM.HasChanged)
                return true;
            RoomLevel roomLevel = oCurrentRoomLevelVM.RoomLevel;
            if (roomLevel.DesignedGrossArea != oCurrentAreaData.DesignedGrossAreaNotComputed)
                return true;
            if (roomLevel.FunctionPlannerGrossArea != oCurrentAreaData.FunctionPlannerGrossArea)
                return true;
            if (roomLevel.FunctionPlannerNetArea != oCurrentAreaData.FunctionPlannerNetArea)
                return true;
            if (roomLevel.ProgrammedGrossNetFactor != oCurrentAreaData.ProgrammedGrossNetFactor)
                return true;

            return roomLevel.HasChanged;
        }

        /// <summary>
        /// Designed gross area can be entered only on a level without child levels, using the
        /// lHasLevelChildren flag that UpdatePropertiesPanel sets.
        /// </summary>
        public virtual bool IsDesignedGrossAreaEnabled => this.IsNotReadOnly && !this.lHasLevelChildren;

    public virtual List<LevelItemAreaViewModel> LevelItemVMs => this.oVisibleLevelItemVMs;

    public virtual bool LockFunctionPlannerGrossNetFactor
    {
      // Reads true when no room level is selected.
      get => this.oCurrentAreaData == null || this.oCurrentAreaData.LockFunctionPlannerGrossNetFactor;
      set => this.oCurrentAreaData.LockFunctionPlannerGrossNetFactor = value;
    }

    private void UpdatePropertiesPanel(LevelItemAreaViewModel oLevelVM)
    {
      // The child flags are recomputed only for a room level row. For null or the non-matching
      // spaces row, they keep their last values.
      if (oLevelVM != null && !Functions.IsInstanceOfUsual((__Usual) (object) oLevelVM, "NONMATCHINGSPACESVIEWMODEL"))
      {
        RoomLevel roomLevel = ((RoomLevelViewModel) oLevelVM).RoomLevel;
        LevelItem[] childrenArray = roomLevel.ChildrenArray;
        this.lHasLevelChildren = !Functions.Empty((__Usual) (object) childrenArray) && childrenArray.Length > 0;
        // A level counts as having children if it has child levels or its NoMembers is above 0.
        this.lHasAnyChildren = this.lHasLevelChildren || roomLevel.NoMembers > 0;
      }
      // Raised unconditionally so bound controls read every getter again, which now serve the new
      // area data or fall back to defaults.
      this.OnPropertyChanged("DesignedGrossArea");
      this.OnPropertyChanged("DesignedGrossNetFactor");
      this.OnPropertyChanged("DesignedNetArea");
      this.OnPropertyChanged("FunctionPlannerGrossArea");
      this.OnPropertyChanged("FunctionPlannerGrossNetFactor");
      this.OnPropertyChanged("FunctionPlannerNetArea");
      this.OnPropertyChanged("ProgrammedGrossArea");
      this.OnPropertyChanged("ProgrammedGrossNetFactor");
      this.OnPropertyChanged("ProgrammedNetArea");
      this.OnPropertyChanged("IsDesignedGrossAreaEnabled");
      this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
      this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
      this.OnPropertyChanged("LockFunctionPlannerGrossArea");
      this.OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
      this.OnPropertyChanged("Color");
      this.OnPropertyChanged("CommonPanelVisibility");
      this.OnPropertyChanged("PropertiesPanelVisibility");
    }

    public virtual bool IsFunctionPlannerGrossNetFactorEnabled
    {
      get => this.IsNotReadOnly && this.LockFunctionPlannerGrossArea;
    }

    /// <summary>
    /// A room rights value of 1 or below allows editing. Higher values make the panel read-only.
    /// </summary>
    public virtual bool IsNotReadOnly => (int) this.oProject.User.RoomRights <= 1;

    public virtual bool LockFunctionPlannerGrossArea
    {
      get => this.oCurrentAreaData == null || this.oCurrentAreaData.LockFunctionPlannerGrossArea;
      set => this.oCurrentAreaData.LockFunctionPlannerGrossArea = value;
    }

    /// <summary>
    /// Order matters here. The unsaved-change check runs while the old selection is still current.
    /// Handlers are detached from the old objects before the fields are replaced. The new selection
    /// is read from the visible list only after that.
    /// </summary>
    public virtual void HandleSelectedLevelItemsChanged()
    {
      if (this.HasSelectedRoomLevelChanged())
      {
        // Yes saves the old level. No reloads both the view model and its area data, discarding
        // the edits.
        if (System.Windows.MessageBox.Show(Language.GetLang("LANG_CONFIRM_SAVE_ROOM_LEVEL"), "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
          this.SaveRoomLevel((object) null);
        else
        {
          this.oCurrentRoomLevelVM.Reload();
          this.oCurrentAreaData.Reload();
        }
      }
      if (this.oCurrentAreaData != null)
        this.oCurrentAreaData.PropertyChanged -= this.oAreaDataChangedEventHandler;
      if (this.oCurrentLevelItemVM != null)
        this.oCurrentLevelItemVM.PropertyChanged -= this.oLevelItemVMChangedEventHandler;
      this.LoadSelectedLevelItemVMs();
      // Zero or several selected rows clear the current item, so both panels collapse.
      if (this.oSelectedLevelItemVMs.Count != 1)
      {
        this.oCurrentLevelItemVM = (LevelItemAreaViewModel) null;
        this.oCurrentRoomLevelVM = (RoomLevelViewModel) null;
        this.oCurrentAreaData = (GrossNetAreaData) null;
        this.UpdatePropertiesPanel((LevelItemAreaViewModel) null);
      }
      else
      {
        this.oCurrentLevelItemVM = this.oSelectedLevelItemVMs[0];
        // A room level row gets both subscriptions. Its panel is updated before subscribing.
        if (Functions.IsInstanceOfUsual((__Usual) (object) this.oCurrentLevelItemVM, "ROOMLEVELVIEWMODEL"))
        {
          this.oCurrentRoomLevelVM = (RoomLevelViewModel) this.oCurrentLevelItemVM;
          this.oCurrentAreaData = this.oAreaManager.GetAreaData(this.oCurrentRoomLevelVM.RoomLevel.ID);
          this.UpdatePropertiesPanel(this.oCurrentRoomLevelVM);
          this.oCurrentAreaData.PropertyChanged += this.oAreaDataChangedEventHandler;
          this.oCurrentLevelItemVM.PropertyChanged += this.oLevelItemVMChangedEventHandler;
        }
        else if (Functions.IsInstanceOfUsual((__Usual) (object) this.oCurrentLevelItemVM, "NONMATCHINGSPACESVIEWMODEL"))
        {
          // The non-matching spaces row has no area data and is watched only for colour changes.
          this.oCurrentRoomLevelVM = (RoomLevelViewModel) null;
          this.oCurrentAreaData = (GrossNetAreaData) null;
          this.UpdatePropertiesPanel(this.oCurrentLevelItemVM);
          this.oCurrentLevelItemVM.PropertyChanged += this.oLevelItemVMChangedEventHandler;
        }
        else
        {
          // Any other single item, such as the top item row, is selected without area data or
          // subscriptions.
          this.oCurrentRoomLevelVM = (RoomLevelViewModel) null;
          this.oCurrentAreaData = (GrossNetAreaData) null;
          this.UpdatePropertiesPanel((LevelItemAreaViewModel) null);
        }
      }
      this.OnPropertyChanged("Color");
    }

    public virtual decimal ProgrammedNetArea
    {
      get => this.oCurrentAreaData != null ? this.oCurrentAreaData.ProgrammedNetArea : 0M;
    }

    private void SaveRoomLevel(object oParam)
    {
      // Does nothing unless a room level is selected. The view model is saved before its area
      // data.
      if (this.oCurrentRoomLevelVM == null)
        return;
      this.oCurrentRoomLevelVM.Save();
      this.oCurrentAreaData.Save();
    }

    public virtual Visibility PropertiesPanelVisibility
    {
            get
            {
                // Visible for any single selected item except the top item, so it includes the
                // non-matching spaces row, which CommonPanelVisibility excludes.
                return this.oCurrentLevelItemVM != null && !Functions.IsInstanceOfUsual((__Usual) (object) this.oCurrentLevelItemVM, "ROOMLEVELTOPITEMVIEWMODEL") ? Visibility.Visible : Visibility.Collapsed;
            }
        }

    /// <summary>
    /// Defines 14 columns in a fixed order, plus 3 IFC columns when the flag is set. The registered
    /// key comes from Key, which reads the field and not this parameter, so the field must already
    /// hold the same value.
    /// </summary>
    private Frontend.Controls.WPF.GridListView.VulcanGridListViewColumnDefinitionsManager CreateLevelItemColumnsCollection(
      bool lShowIfcColumns)
    {
      int nPosition = 1;
      // The column manager gets its layout persister from the DI container and stores layouts
      // under the key registered next.
      VulcanGridListViewColumnDefinitionsManager oManager = new VulcanGridListViewColumnDefinitionsManager(Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Controls.WPF.GridListView.IColumnPersisterManager>());
      oManager.RegisterKey(this.Key);
      GridListColumnDefinition oLabelColumn = new GridListColumnDefinition("Label", Language.GetLang("LANG_FUNCTION"));
      oLabelColumn.DefaultWidth = 120;
      RoomLevelAreaViewModel.AddColumn(oManager, oLabelColumn, ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_NAME"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("RoomCount", Language.GetLang("LANG_NO_ROOMS"), ListViewColumnDataFormat.Number, 70, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_ROOM_COUNT"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("ProgrammedNetArea", Language.GetLang("LANG_PROGRAMMED_NET"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_NET"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DesignedNetArea", Language.GetLang("LANG_DESIGNED_NET"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_NET"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DiffDesignedNetProgrammedNetArea", Language.GetLang("LANG_DIFF_DESIGNED_NET_PROGRAMMED_NET"), ListViewColumnDataFormat.UnitI, 120, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_DESIGNED_NET_PROGRAMMED_NET"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("ProgrammedGrossArea", Language.GetLang("LANG_PROGRAMMED_GROSS"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_GROSS"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("ProgrammedGrossNetFactor", Language.GetLang("LANG_PROGRAMMED_GROSS_NET_FACTOR"), ListViewColumnDataFormat.UnitI, 100, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_GROSS_NET_FACTOR"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DesignedGrossArea", Language.GetLang("LANG_DESIGNED_GROSS"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DesignedGrossNetFactor", Language.GetLang("LANG_DESIGNED_GROSS_NET_FACTOR"), ListViewColumnDataFormat.UnitI, 100, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS_NET_FACTOR"));
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DiffDesignedGrossProgrammedGrossArea", Language.GetLang("LANG_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"), ListViewColumnDataFormat.UnitI, 120, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"));
      // The three function planner columns get an empty help text.
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("FunctionPlannerGrossArea", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, "");
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("FunctionPlannerNetArea", Language.GetLang("LANG_FUNCTION_PLANNER_NET"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, "");
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("FunctionPlannerGrossNetFactor", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS_NET_FACTOR"), ListViewColumnDataFormat.UnitI, 100, ListViewColumnIncludeOption.OnlyIncludeInExportIfShown), ref nPosition, "");
      RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("Color", Language.GetLang("LANG_COLOR"), ListViewColumnDataFormat.Color, 60, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_COLOR"));
      if (lShowIfcColumns)
      {
        RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("IfcSpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.Number, 80, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_IFC_SPACE_COUNT"));
        RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("BimArea", Language.GetLang("LANG_BIM_AREA"), ListViewColumnDataFormat.UnitI, 80, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_BIM_AREA"));
        RoomLevelAreaViewModel.AddColumn(oManager, new GridListColumnDefinition("DiffBimProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED_NET"), ListViewColumnDataFormat.UnitI, 120, ListViewColumnIncludeOption.AlwaysIncludeInExport), ref nPosition, Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_BIM_PROGRAMMED_NET"));
      }
      return oManager;
    }

    private static void AddColumn(
      VulcanGridListViewColumnDefinitionsManager oManager,
      GridListColumnDefinition oColumn,
      ref int nPosition,
      string cHelpText)
    {
      // Default and current positions start equal. For example, Label gets 1, RoomCount 2 and
      // Color 14, and the first IFC column gets 15. The checked increment throws on overflow.
      oColumn.DefaultPosition = nPosition;
      oColumn.CurrentPosition = nPosition;
      nPosition = checked (nPosition + 1);
      oColumn.HelpText = cHelpText;
      oManager.Add((IGridListViewColumnDefinition) oColumn);
    }

    public virtual DelegateCommand SaveCommand => this.oSaveCommand;

    public virtual void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM)
    {
    }

    public virtual string SelectedFunctionStructureName
    {
      get => this.cSelectedFunctionStructureName;
      set
      {
        if (this.cSelectedFunctionStructureName == value)
          return;
        this.cSelectedFunctionStructureName = value;
        this.OnPropertyChanged("SelectedFunctionStructureName");
        // IndexOf plus 1 turns the name into a 1-based depth. The second name gives 2, so room
        // levels of depth 1 and 2 stay visible. A name not in the collection gives -1 + 1 = 0.
        this.nSelectedFunctionStructureDepth = checked (this.oFunctionStructureNames.IndexOf(this.cSelectedFunctionStructureName) + 1);
        this.UpdateVisibleLevelItemVMs();
        // Selection handling follows because rows that are now hidden no longer count as selected.
        this.HandleSelectedLevelItemsChanged();
      }
    }

    public virtual RoomLevelViewModel SelectedRoomLevelVM => this.oCurrentRoomLevelVM;

    private void LoadSelectedLevelItemVMs()
    {
      // Only visible rows are considered, so a row hidden by depth drops out of the selection even
      // if its IsSelected stays set.
      this.oSelectedLevelItemVMs.Clear();
      foreach (LevelItemAreaViewModel oVisibleLevelItemVm in this.oVisibleLevelItemVMs)
      {
        if (oVisibleLevelItemVm.IsSelected)
          this.oSelectedLevelItemVMs.Add(oVisibleLevelItemVm);
      }
    }

    public virtual bool ShowIfcColumns
    {
      set
      {
        if (this.lShowIfcColumns == value)
          return;
        // The current layout is saved under the old key before the flag, and with it Key, changes.
        this.oColumnDefinitions.Save((IList<IGridListViewColumnDefinition>) this.oColumnDefinitions.ColumnCollection);
        this.lShowIfcColumns = value;
        // Recreated after the flag is set, so the new manager registers the matching key and loads
        // its layout.
        this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
        this.oColumnDefinitions.Load();
        this.OnPropertyChanged("ColumnDefinitions");
      }
    }

    // RoomLevelAreaWindow's model data switch, as ZoneTypeDetailViewModel.ShowIfcData: turning it off also switches
    // off the viewer and the property window.
    public virtual void ShowIfcData(bool lShow)
    {
      // Goes through the setter, so the column set is rebuilt only when the value actually
      // changes.
      this.ShowIfcColumns = lShow;
      if (!lShow)
      {
        this.lShowIfcPropertyWindow = false;
        this.lShowIfcViewer = false;
      }
    }

    // RoomLevelAreaWindow.NotifyShowIfcPropertiesChanged: the room view window's model pane switches read again.
    public virtual void NotifyShowIfcPropertiesChanged()
    {
      this.lShowIfcPropertyWindow = this.oRoomViewWindow.ShowIfcPropertyWindow;
      this.lShowIfcViewer = this.oRoomViewWindow.ShowIfcViewer;
    }

    // The loaded view model of a room level (GetColorToUse), null when the level is not among them.
    private RoomLevelViewModel GetRoomLevelViewModel(int nRoomLevelId)
    {
      // Searches every built view model, visible or not, and returns the first room level with a
      // matching ID.
      foreach (LevelItemAreaViewModel oLevelItemVM in this.oAllLevelItemVMs)
      {
        if (oLevelItemVM is RoomLevelViewModel oRoomLevelVM && oRoomLevelVM.RoomLevel.ID == nRoomLevelId)
          return oRoomLevelVM;
      }
      return null;
    }

    public virtual void HandleRoomLevelChanged(RoomLevelViewModel oRoomLevelVM)
    {
      // Refreshes the panel for the given level, which also recomputes its child flags.
      this.UpdatePropertiesPanel(oRoomLevelVM);
    }

    private System.Drawing.Color GetColorToUse(RoomLevel oRoomLevel)
    {
      // Walks up through parents until it reaches a level within the selected depth, then uses
      // that level's view model colour. With depth 2 selected, a level at depth 4 takes the colour
      // of its grandparent at depth 2.
      return oRoomLevel.Depth <= this.nSelectedFunctionStructureDepth ? this.GetRoomLevelViewModel(oRoomLevel.ID).GetSystemDrawingColor() : this.GetColorToUse((RoomLevel) oRoomLevel.Parent);
    }

    private void UpdateVisibleLevelItemVMs(params __Usual[] aArgs)
    {
      __Usual uWholeProject = (__Usual) false;
      if (Functions.IsInstanceOfUsual((__Usual) (object) this.oLoadedRoomLevel, "ROOMLEVELTOPITEM"))
        uWholeProject = (__Usual) true;
      this.oVisibleLevelItemVMs = new List<LevelItemAreaViewModel>();
      foreach (LevelItemAreaViewModel oAllLevelItemVm in this.oAllLevelItemVMs)
      {
        // The non-matching spaces and top item rows show only for a whole-project load with the
        // top item switch on. Room level rows show when their Depth is within the selected depth.
        // The order of oAllLevelItemVMs is kept.
        if (Functions.IsInstanceOfUsual((__Usual) (object) oAllLevelItemVm, "NONMATCHINGSPACESVIEWMODEL") && (bool) uWholeProject && this.lShowRoomLevelTopItem)
          this.oVisibleLevelItemVMs.Add(oAllLevelItemVm);
        else if (Functions.IsInstanceOfUsual((__Usual) (object) oAllLevelItemVm, "ROOMLEVELTOPITEMVIEWMODEL") && (bool) uWholeProject && this.lShowRoomLevelTopItem)
          this.oVisibleLevelItemVMs.Add(oAllLevelItemVm);
        else if (Functions.IsInstanceOfUsual((__Usual) (object) oAllLevelItemVm, "ROOMLEVELVIEWMODEL") && oAllLevelItemVm.Level.Depth <= this.nSelectedFunctionStructureDepth)
          this.oVisibleLevelItemVMs.Add(oAllLevelItemVm);
      }
      // Raised so the grid binds to the new list instance.
      this.OnPropertyChanged("LevelItemVMs");
    }

    /// <summary>
    /// Single-argument codeblock used with AScan. Eval reads the ID instance variable of the
    /// element it receives and returns whether it equals the stored ID.
    /// </summary>
    private sealed class LoadedIdCodeblock : Codeblock
    {
      private readonly uint nLoadedID;

      internal LoadedIdCodeblock(uint nLoadedID)
        : base(1)
      {
        this.nLoadedID = nLoadedID;
      }

      public override __Usual Eval(params __Usual[] aArgs)
      {
        __Usual oItem = Codeblock._BlockArg(aArgs, 0);
        return (__Usual) (Functions.IVarGet(__Usual.ToObject(oItem), "ID") == (__Usual) this.nLoadedID);
      }
    }
  }
}
