/*
 * Main shell of a project session: it holds the current Project in oProject and the AppControl in
 * oOwner, and most of its methods are menu commands that build a child window, dialog or WPF view
 * over that project and show it. The ...IsActive flags make some views single-instance, so a
 * second request shows the existing child instead of creating another. Cross-window events go
 * through Notify, which sends a method symbol to each child that defines it. IFC state
 * (oProject.EDM) drives MenuInit, SetLoginInfo and the import commands, and Close turns Notify off
 * before it saves the window size and shuts down the connections. The TRACE define keeps the
 * Trace.WriteLine call in RevitDeregistration compiled.
 */
#define TRACE

using System;
using System.Deployment.Application;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Article = Torvoza.Galtenix.Classes.Article;
using Domain.DynGui;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Excel;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager;
using Torvoza.Galtenix.Midafen.IfcImport.ViewModel;
using Torvoza.Galtenix.ViewModel;
using Evrevel.Enterprise.Manager.Geometry;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Functions = global::Library.Functions;
using MidafenViewModel = SYVARO.MainWindow.ViewModels.MidafenViewModel;
using ArticleDocumentExporter = Torvoza.Galtenix.Library.ArticleDocumentExporter;
using MidafenEditConfigurationViewModel = Integration.IFCImport.Systems.ViewModel.MidafenEditConfigurationViewModel;
using MidafenEditConfigurationView = Integration.IFCImport.Systems.View.MidafenEditConfigurationView;
using Pointer = Vulcan.VO.Pointer;
using static VulcanVOWin32APILibrary.Constants;
using EquipmentTemplateWindow = Torvoza.Galtenix.Modules.Equipment.EquipmentTemplateWindow;
using FinishesForRoomExcelImporterDialog = Torvoza.Galtenix.VO.Dialogs.FinishesForRoomExcelImporterDialog;
using FinishesForRoomTemplateExcelImporterDialog = Torvoza.Galtenix.ProjectLibrary.FinishesForRoomTemplateExcelImporterDialog;
using RoomExcelImporterDialog = Torvoza.Galtenix.Library.RoomExcelImporterDialog;
using SettingsWindow = Torvoza.Galtenix.Desktop.SettingsWindow;
using StandardRoomWindow = Vo.StandardRoomWindow;
using WelcomeWindowViewModel = ProjectLibrary.WelcomeWindowViewModel;


namespace Torvoza.Galtenix
{
    public partial class ProjectWindow : ShellWindow, IProgressWin, IMainWindowMethods, Library.IEdmExceptionHandler
    {
    	/// <summary>
    	/// Forwards every constructor argument unchanged to ShellWindow. Nothing here assigns
    	/// oProject or oOwner, yet the commands below dereference both without a null check.
    	/// </summary>
    	public ProjectWindow(params Vulcan.__Usual[] args) : base(args) { }
// FIELD

        protected AppControl oOwner;
        /// <summary>
        /// Status-bar label built by CheckForUpdates and kept so it stays reachable after that call
        /// returns.
        /// </summary>
        protected FixedText oFT;
        /// <summary>
        /// Add-on installer used by ArchiCadRegistration and ArchiCadUninstallation. Both return at
        /// once while it is null, and the add-on menu flags then keep their current values.
        /// </summary>
        protected Installer oAddOnInstaller;

        /// <summary>
        /// The project every command acts on. RefreshSettings replaces this reference with the
        /// reloaded instance of the same project number, so read the field each time instead of
        /// caching the object.
        /// </summary>
        protected Project oProject;

        /// <summary>
        /// Each of these flags marks that a single-instance view exists. When a flag is true, its
        /// Open... method searches the children for that view; when it is false, it builds a new
        /// one and sets the flag. The setter properties further down let the flags be cleared.
        /// </summary>
        protected bool lRoomViewIsActive;
        protected bool lPurchaseViewIsActive;
        protected bool lSupplierViewIsActive;
        protected bool lArticleViewIsActive;
        protected bool lWelcomeWindowIsActive;
        protected bool lStandardRoomWindowIsActive;
        //AddOns can be registered / unregistered and this flag provides additional information
        protected bool lAddOnUninstallEnabled;
        /// <summary>
        /// MenuInit reads this flag and lAddOnUninstallEnabled to enable items 1374 and 1375 of
        /// DROFUSMENU. Both are recomputed from the installer after each register or unregister
        /// call.
        /// </summary>
        protected bool lAddOnInstallEnabled;


        /// <summary>
        /// Tray icon, created lazily by ShowNotification and hidden in Close. It stays empty until
        /// the first notification.
        /// </summary>
        protected NotifyIcon oNotifyIcon;
        /// <summary>
        /// Close sets this before teardown. While it is true, Notify returns without contacting any
        /// child.
        /// </summary>
        protected bool lStopNotify;

        /// <summary>
        /// Object that had focus when the application was last deactivated, captured in Dispatch
        /// and exposed through LastFocusedObject. It is null when that object was a __DocApp.
        /// </summary>
        protected object oLastFocusedObject;

        /// <summary>
        /// Service host that Close shuts down, but only when it is not in the Faulted state.
        /// </summary>
        protected System.ServiceModel.ServiceHost oWcfServiceHost;

        
        /// <summary>
        /// List type taken from the menu item's cargo in MenuSelect and passed to
        /// EquipmentTemplateWindow. When no cargo can be read it keeps its previous value.
        /// </summary>
        private EquipmentListType oSelectedListType;
        /// <summary>
        /// Dispatch and Resize recentre this child whenever it is not empty, so it stays in the
        /// middle after the shell is maximized, restored or resized.
        /// </summary>
        private WpfChildWindow oWelcomeWindow;

// METHOD

        public virtual void AddProgLine(string c)
        {
            // Replaces the whole status-bar text. AddProgMsg appends instead, so a progress
            // sequence starts with AddProgLine and continues with AddProgMsg.
            StatusBar.TextValue = c;
        }

        public virtual void OpenEquipmentTemplateWindow()
        {
            // Hourglass while the template window is built. SetPointerHourGlass and
            // SetPointerArrow are the Pointer(5) and Pointer(6) assignments that other methods
            // here write directly.
            SetPointerHourGlass();

            // Uses the list type MenuSelect stored from the menu cargo. If no cargo was ever read,
            // the field's prior value is used.
            ChildAppWindow oChild = new EquipmentTemplateWindow(this, oProject, oSelectedListType);
            oChild.Show();

            SetPointerArrow();
        }

        public virtual void OpenIfcConfigurationWindow(params Usual[] aArgs)
        {
            // Pointer(5) is the same hourglass that SetPointerHourGlass sets. Pointer(6) at the
            // end restores the arrow once all three dialogs have been handled.
            Pointer = new Pointer(5);
            // The one-editor IFC configuration (Vo.Library.IfcConfiguration) is split into the room, article and system
            // attribute configurations (005 IfcConfigToAttributeConfigurationTransformer); their editors are 008's dialog,
            // the built generation (its IfcConfigurationViewModel/View are held nowhere), opened for each kind in turn.
            var oDialog = global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Desktop.Ifc.AttributeConfigurations.IOpenIfcConfigurationDialog>();
            // The dialogs come in the order Room, Article, System. Each OpenIfcConfiguration call
            // is made after the previous one returns.
            foreach (var eType in new[] { global::Integration.Ifc.Configuration.IfcConfigurationType.Room, global::Integration.Ifc.Configuration.IfcConfigurationType.Article, global::Integration.Ifc.Configuration.IfcConfigurationType.System })
            {
                oDialog.OpenIfcConfiguration(eType);
            }

            Pointer = new Pointer(6);
        }

        public virtual int GetRoomTemplatesViewModel(params Usual[] aArgs)
        {
            // Builds a new StandardRoomWindow owned by this shell and returns only its handle cast
            // to int. The caller gets no reference to the window object itself.
            int hViewModel = (int)new StandardRoomWindow(this, Usual.op_Implicit(oProject)).GetHandle();

            return hViewModel;
        }

        public virtual void RefreshSettings()
        {
            //Workaround to avoid SQL queries blocked in the queue of the previous SQL connection
            ChangeListManager aChangeListManager = (ChangeListManager)oProject.ChangeListManager;
            // Everything below runs only when Reload reports success. On false, the current
            // project, its managers and its open windows are left untouched.
            if (oOwner.Appdata.Reload())
            {
                String cNo = oProject.Number;
                // AScan with ProjectNumberBlock returns the 1-based position of the first project
                // whose Number equals cNo, hence the -1. For example, a match at position 3 reads
                // Projects[2].
                oProject = (Project)Usual.ToObject(oOwner.Appdata.Projects[(int)AScan(oOwner.Appdata.Projects, new ProjectNumberBlock(cNo)) - 1]);
                // Managers are initialized on the new instance before ShellWindow and the new
                // ChangeListManager are assigned to it. The old manager captured above is the one
                // passed into that constructor.
                oOwner.InitManagers(oProject);
                oProject.ShellWindow = this;
                //IMPORTANT: Recreate changeList to set correct cache for it
                oProject.ChangeListManager = new ChangeListManager(oProject, aChangeListManager);
                Array gChild = GetAllChildren();
                for (int i = 1; i <= ALen(gChild); ++i)
                {
                    var lChild = gChild[i - 1];
                    // Only children that are both SETTINGSWINDOW and APPWINDOW are ended, so
                    // settings views do not keep showing the pre-reload data. Other children stay
                    // open.
                    if (IsInstanceOf(lChild, "SETTINGSWINDOW") && IsInstanceOf(lChild, "APPWINDOW"))
                        ((AppWindow) lChild).EndWindow();
                }
                // The mapper cache, the new project's cache and ProjectBase.CurrentInstance's
                // cache are cleared after the swap, so later lookups are built against the
                // reloaded data.
                ItemPropertyMapperFactory.Instance.ClearCache();
                oProject.Cache.Clear();
                ProjectBase.CurrentInstance.Cache.Clear();

                // A fresh welcome window is opened for the reloaded project as the last step.
                OpenWelcomeWindow();
            }
        }

        public virtual void Abort(params Usual[] aArgs)
        {
            // Ends this shell window directly through EndWindow. QueryClose and Close are not
            // called here.
            EndWindow();
        }

        public virtual void ForceGetClickOnceDependencies(params Usual[] aArgs)
        {
            // Constructing a GeometryExporter makes the runtime load the assembly that defines it.
            // The Equals call on itself does nothing else. OpenMidafenImportWindow calls this
            // before any IFC work.
            GeometryExporter oExporter = new GeometryExporter("");
            oExporter.Equals(oExporter);
        }

        public virtual void CheckForUpdates(params Usual[] aArgs)
        {
            // The label is created inside the status bar at x 150 with a 100 by 15 size, and
            // SetStyle centres its text. The update check runs after the label exists.
            oFT = new FixedText(StatusBar, -1, new Vulcan.VO.Point(150, 0), new Dimension(100, 15));
            oFT.SetStyle((int)SS_CENTER);

            // The update checker gets this window as its argument.
            new UpdateChecker().UpdateApplication(this);
        }

        public virtual void About(params Usual[] aArgs)
        {
            string cMessage = "";
            cMessage = Language.Language.GetLang("LANG_GALTENIX_DESC");
            // The server version comes from casting oProject.Connection to ISqlServerInfo. That
            // explicit cast throws InvalidCastException when the connection does not implement the
            // interface.
            cMessage += "\r\n\r\n" +
                "Copyright © 1998-2015 galteNix AS\r\n" +
                Language.Language.GetLang("LANG_VERSION") + ": " +
                    Infrastructure.GaltenixInfo.GetInformationalVersion() + " " +
                    (ApplicationDeployment.IsNetworkDeployed ? " Network version" : " No network deployment") +
                "\r\n" +
                Language.Language.GetLang("LANG_SERVER") + ": " + ((Infrastructure.Data.ISqlServerInfo)oProject.Connection).ServerVersion +"\r\n" +
                "http://www.vendor.example" + "\r\n" +
            (Language.Language.GetLang("LANG_EMAIL")) + ": support@vendor.example" + "\r\n";

            cMessage += "\r\n" + Language.Language.GetLang("LANG_THIRD_PARTIES");

            // The title joins LANG_ABOUT and LANG_GALTENIX with one space, and this window is the
            // owner.
            Functions.InformationBox(
                Language.Language.GetLang("LANG_ABOUT") +" " + Language.Language.GetLang("LANG_GALTENIX"),
                cMessage, this);
        }

        public virtual void StartSessionLogWithNote(params Usual[] aArgs)
        {
            ChangeListManager aChangeListManager = (ChangeListManager)oProject.ChangeListManager;
            // Passes true here and false in StartSessionLogChangeList; that argument is the only
            // difference between the two commands. The warning box appears only when
            // BeginLogToSessionChangeList returns true.
            if (aChangeListManager.BeginLogToSessionChangeList(true, this))
            { 
                Functions.InformationBox(
                    Language.Language.GetLang("LANG_WARNING"),
                    Language.Language.GetLang("LANG_WARN_USE_OF_SESSION_LOG"),
                    this);
            }
        }

        public virtual void AddProgMsg(string c)
        {
            // Appends to the current text. For example, "Loading" followed by AddProgMsg("...")
            // shows "Loading...".
            StatusBar.TextValue = StatusBar.TextValue + c;
        }

        public virtual void OpenFinishesImportForRoomTemplateFromExcel()
        {
            new FinishesForRoomTemplateExcelImporterDialog(this, oProject).Show(3);
        }

        public virtual void ExportArticleImages(params Usual[] aArgs)
        {
            ArticleImageExporter.DownloadFiles(oProject);
        }

        public virtual void OpenRoomEquipmentWindow(global::Torvoza.Galtenix.Classes.Room oRoom, EquipmentListType oListType)
        {
            RoomManager aRoomManager = (RoomManager) oProject.RoomManager;
            // Opens the room's quantity window with null and false as the other arguments, and
            // discards the returned window.
            aRoomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
        }

        public virtual void OpenRoomEquipmentWindow(global::Torvoza.Galtenix.Classes.Room oRoom, EquipmentListType oListType, Article oArticle)
        {
            var aRoomManager = (RoomManager) oProject.RoomManager;
            // The three overloads differ only in what gets selected after opening: nothing, every
            // occurrence of one article, or one article and quantity pair. A null result means no
            // window came up, so selection is skipped.
            ICanSelectOccurrence aRoomEquipmentWindow = aRoomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
            if (aRoomEquipmentWindow == null) return;
            aRoomEquipmentWindow.SelectOccurrences(oArticle);
        }

        public virtual void OpenRoomEquipmentWindow(global::Torvoza.Galtenix.Classes.Room oRoom, EquipmentListType oListType, int nArticleId, int nQuantiyId)
        {
            var aRoomManager = (RoomManager) oProject.RoomManager;
            ICanSelectOccurrence aRoomEquipmentWindow = aRoomManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
            if (aRoomEquipmentWindow == null) return;
            aRoomEquipmentWindow.SelectOccurrence(nArticleId, nQuantiyId);
        }

        public override Usual MenuSelect(params Usual[] aArgs)
        {
            // The menu event is the first argument, or NIL when no argument is passed.
            Usual oEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(Usual);

            // Only item ids above 2048 are inspected. Lower ids go straight to base.MenuSelect.
            if (IVarGet(oEvent, "ItemId") > 2048)
            {
                try
                {
                    // The hyperlabel and its NameSym must both be non-empty and the NameSym must
                    // equal OPENEQUIPMENTTEMPLATEWINDOW. Only then is Cargo read and stored.
                    if (!Empty(IVarGet(oEvent, "HyperLabel")) &&
                        !Empty(IVarGet(IVarGet(oEvent, "HyperLabel"), "NameSym")) &&
                        IVarGet(IVarGet(oEvent, "HyperLabel"), "NameSym") == new __Symbol("OPENEQUIPMENTTEMPLATEWINDOW"))
                    {
                        // A missing cargo or a failed cast throws here. The empty catch swallows
                        // it, and oSelectedListType keeps its previous value.
                        oSelectedListType = (EquipmentListType)__Usual.ToObject(IVarGet(IVarGet(oEvent, "HyperLabel"), "Cargo"));
                    }
                }
                catch
                {
                    // If no cargo is set or type cast fail just use default references.
                }
            }

            // The base call runs after the cargo is stored, so the list type is already in the
            // field when the base handles the selection.
            Usual oUsual = base.MenuSelect(oEvent);

            return oUsual;
        }

        public virtual void OpenArticleImportDocuments()
        {
            new ArticleDocumentImporterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenRoomImportImages(params Usual[] aArgs)
        {
            new RoomImageImporterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenMidafenImportWindow()
        {
            Pointer = new Pointer(5);

            // Loads the geometry exporter's assembly before the import path starts.
            ForceGetClickOnceDependencies();

            // With no EDM link, the user is asked for IFC files through OpenIfcFile. If that
            // returns false, only the cursor is restored. If it returns true, the else-if checks
            // oProject.EDM again, so the import dialog opens only when a link now exists.
            if (Empty(__Usual.op_Implicit(oProject.EDM)) && !OpenIfcFile())
            {
                Pointer = new Pointer(6);
            }
            else if (!Empty(__Usual.op_Implicit(oProject.EDM)))
            {
                // The systems import the client builds (050's, 034's EDM copy is OtherCopies): its dialog wrapper.
                global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Integration.Ifc.IMidafenImportViewModelWrapper>().ShowAsDialog();

                Pointer = new Pointer(6);
            }
        }

        public override unsafe Usual Close(params Usual[] aArgs)
        {
            // The close event is the first argument, or NIL. It is passed unchanged to base.Close
            // at the end.
            Usual oEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(Usual);

            // Set first, so any Notify call made during teardown reaches no child.
            lStopNotify = true;

            // The pointer value 0x80000001 is the HKEY_CURRENT_USER root handle. Window size is
            // stored under that root in the Software\\galteNix key.
            FabRegistry oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);

            // Height and width are read from Size at close time and stored as integers under the
            // key above.
            oRegistry.WriteInt("", "ShellHeight", (int) IVarGet(Size, "Height"));
            oRegistry.WriteInt("", "ShellWidth", (int) IVarGet(Size, "Width"));

            // The EDM disconnect runs only with a live link. Errors of exactly EdmException or
            // EdmManagerException are shown in an error box and closing continues. Any other
            // ApplicationException, including subclasses of those two (GetType is compared
            // exactly), propagates and stops Close before the later steps.
            if (!Empty(__Usual.op_Implicit(oProject.EDM)))
            {
                try
                {
                    var aEdmManager = ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject);
                    aEdmManager.Disconnect();
                }
                catch (ApplicationException aE)
                {
                    if (aE.GetType() == typeof(Library.EdmException) || aE.GetType() == typeof(ProjectLibrary.EdmManagerException))
                    {
                        Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), aE.Message, this);
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            if (!Empty(__Usual.op_Implicit(oNotifyIcon)))
            {
                // Hiding the tray icon removes it from the notification area when the shell
                // closes.
                oNotifyIcon.Visible = false;
            }

            // ServiceHost.Close throws on a host in the Faulted state, so a faulted host is
            // skipped here.
            if (!Empty(__Usual.op_Implicit(oWcfServiceHost)) && oWcfServiceHost.State != System.ServiceModel.CommunicationState.Faulted)
            {
                oWcfServiceHost.Close();
            }

            // App data is closed after the EDM disconnect and the service shutdown, just before
            // the base close receives the original event.
            oProject.AppData.Close();

            return base.Close(oEvent);
        }

        public virtual void OpenConsignationWindow(params Usual[] aArgs)
        {
            Pointer = new Pointer(5);
            // The consignation window is centred before it is shown, with the hourglass held
            // around its construction.
            ConsignationViewWindow aWindow = new ConsignationViewWindow(this, __Usual.op_Implicit(oProject));
            Functions.CenterWin(__Usual.op_Implicit(aWindow));
            aWindow.Show();

            Pointer = new Pointer(6);
        }

        /// <summary>
        /// Write-only. OpenOldArticleViewWindow reads the field, and this setter is how the flag
        /// gets cleared so a new article view can be built.
        /// </summary>
        public virtual bool ArticleViewIsActive { set { lArticleViewIsActive = value; } }

        public virtual void ChangePassword(params Usual[] aArgs)
        {
            // Password change is handled by the owning AppControl.
            oOwner.ChangePassword();
        }

        public override void CloseAll(params Usual[] aArgs)
        {
            // Remove all Welcome Windows since you should not be able to 
            // go back that easily without a login procedure.
            Array gChild = GetAllChildren();
            // Only children that are both WELCOMEWINDOWWFPCHILDWINDOW and APPWINDOW are ended.
            // base.CloseAll is not called, so all other children stay open.
            for (int i = 1; i <= ALen(gChild); ++i)
            {
                var lChild = gChild[i - 1];
                if (IsInstanceOf(lChild, "WELCOMEWINDOWWFPCHILDWINDOW") && IsInstanceOf(lChild, "APPWINDOW"))
                    ((AppWindow) lChild).EndWindow();
            }
        }

        public virtual void ExportArticleDocuments(params Usual[] aArgs)
        {
            ArticleDocumentExporter.DownloadFiles(oProject);
        }

        public virtual void DeleteNextPrevWindowReference(ListWindowCommon oListWindow)
        {
            // An empty list window means there is nothing to detach.
            if (Empty(oListWindow))
                return;

            Array gChild = GetAllChildren();

            // The child count is read once, and the loop indexes gChild as 1-based with z - 1.
            uint nCount = ALen(gChild);
            for (uint z = 1; z <= nCount; ++z)
            {
                // Only the three next/prev container kinds are checked. Each one whose LISTWINDOW
                // equals oListWindow receives DELETEVIEWWINDOWPOINTER, so several containers can
                // be cleared in one call.
                if ((IsInstanceOf(gChild[(int)z - 1], "DATAWINDOWDYNAMICNEXTPREVCONTAINER") ||
                     IsInstanceOf(gChild[(int)z - 1], "CHILDAPPWINDOWNEXTPREVCONTAINER") ||
                     IsInstanceOf(gChild[(int)z - 1], "NEXTPREVSPLITWINDOW")))
                {
                    if (!Empty(gChild[(int) z - 1]))
                    {
                        ListWindowCommon oWindow = (ListWindowCommon) IVarGet(gChild[(int) z - 1], "LISTWINDOW");
                        if (oWindow == oListWindow)
                        {
                            Send(gChild[(int) z - 1], new __Symbol("DELETEVIEWWINDOWPOINTER"));
                        }
                    }
                }
            }
        }

        public virtual void OpenMidafenEditImportConfigurationWindow()
        {
            Pointer = new Pointer(5);
            // The cache getter runs before the view model is built, and its return value is
            // discarded.
            oProject.GetMidafenWindowCache();

            MidafenEditConfigurationViewModel aVM = new MidafenEditConfigurationViewModel(oProject);
            MidafenEditConfigurationView aView = new MidafenEditConfigurationView() {
                DataContext = aVM
                            };
            WpfChildWindow oChild = new WpfChildWindow(this, Usual.op_Implicit(aView));
            oChild.Caption = Language.Language.GetLang("LANG_OPEN_EDIT_MIDAFEN_IFC_IMPORT_CONFIGURATIONS");
            oChild.Size = new Dimension(800, 600);
            // The window's close command runs the view model's WindowCloseCommand, and the view
            // model's RequestCloseEventHandler closes the window, so either side can end the pair.
            oChild.CloseCommand = aVM.WindowCloseCommand;
            aVM.RequestCloseEventHandler += oChild.WindowCloseEventHandler;
            Functions.CenterWin(oChild);
            oChild.Show();

            Pointer = new Pointer(6);
        }

        public override Usual Dispatch(params Usual[] aArgs)
        {
            // The event is the first argument, or NIL. Both checks below test it for emptiness
            // before reading its fields.
            Usual oEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(Usual);

            // WM_ACTIVATEAPP with wParam 0 means the application is losing activation. The focused
            // object is remembered at that moment so it can be read back later through
            // LastFocusedObject.
            if (!Empty(oEvent) &&
                IVarGet(oEvent, "Message") == WM_ACTIVATEAPP &&
                IVarGet(oEvent, "wParam") == 0)
            {
                oLastFocusedObject = GetFocusedObject();
                // A __DocApp focus is not kept, which leaves LastFocusedObject null.
                if (IsInstanceOfUsual(__Usual.op_Implicit(oLastFocusedObject), "__DocApp"))
                {
                    oLastFocusedObject = null;
                }
            }

            // The base dispatch runs between the two checks: focus is captured before it, and the
            // welcome window is recentred after it.
            Usual res = base.Dispatch(oEvent);
            if (!Empty(oEvent) &&
                IVarGet(oEvent, "Message") == WM_SYSCOMMAND &&
                !Empty(oWelcomeWindow))
            {
                // For WM_SYSCOMMAND, Windows uses the low four bits of wParam internally, so they
                // are masked off before the comparison with SC_MAXIMIZE and SC_RESTORE.
                uint i = ((uint) IVarGet(oEvent, "wParam") & 0xFFF0);
                if (i == SC_MAXIMIZE || i == SC_RESTORE)
                {
                    // User is resizing our window, so make welcome
                    // window center of attention.
                    Functions.CenterWin(oWelcomeWindow);
                }
            }
            
            return res;
        }

        public virtual void OpenArticleViewAdminWindow(params Usual[] aArgs)
        {
            new ArticleViewAdminWindow(this, oProject).Show();
        }

        public virtual void EditAppPrefs(params Usual[] aArgs)
        {
            // Preferences are edited through the owning AppControl for the current project.
            oOwner.EditAppPrefs(oProject);
        }

        public virtual void OpenMainProjectAdmWindow()
        {
            var oSettingsWindow = new SettingsWindow(this);

            // The settings window is centred before it is shown.
            Functions.CenterWin(oSettingsWindow);
            oSettingsWindow.Show();
        }

        public virtual void IfcDisconnect(params Usual[] aArgs)
        {
            // Uses the same error rule as Close: only the two EDM exception types are shown to the
            // user, and any other ApplicationException goes to the caller. OnEdmConnectionDown and
            // OpenIfcFile call this method.
            try
            {
                var aEdmManager = ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject);
                aEdmManager.Disconnect();
            }
            catch (ApplicationException aE)
            {
                if (aE.GetType() == typeof(Library.EdmException) || aE.GetType() == typeof(ProjectLibrary.EdmManagerException))
                {
                    Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), aE.Message, this);
                }
                else
                {
                    throw aE;
                }
            }
        }

        public virtual void IfcLogin()
        {
            Pointer = new Pointer(5);
            // The view model gets a new EDMConnectionView and the project. Its close request,
            // wired below, ends the child window.
            var aModel = new EDMConnectionViewModel(new View.EDMConnectionView(), oProject);
            WpfChildWindow aChild = new WpfChildWindow(this, Usual.op_Implicit(aModel.View)) { Caption = Language.Language.GetLang("LANG_CONNECT_IFC") };
            aModel.RequestCloseEventHandler += aChild.WindowCloseEventHandler;
            aChild.Size = new Dimension(650, 485);
            aChild.Show();

            // Centred after Show, unlike the commands that centre first.
            Functions.CenterWin(aChild);

            Pointer = new Pointer(6);
        }

        public virtual void OnOpen(params Usual[] aArgs)
        {
            // The VO shell opens after the log-in: both warm-up steps run here.
            global::Galtenix.Client.Warmup.ClientWarmUp.PreLogin();
            global::Galtenix.Client.Warmup.ClientWarmUp.PostLogin();
        }

        public virtual void IfcOpenRuleWindow(params Usual[] aArgs)
        {
            // With no EDM link, the connection window is opened first. The rule checker opens only
            // if oProject.EDM is set by the time IfcLogin returns.
            if (Empty(__Usual.op_Implicit(oProject.EDM)))
                IfcLogin();

            if (!Empty(__Usual.op_Implicit(oProject.EDM)))
            {
                IfcRuleCheckerWindow aChecker = new IfcRuleCheckerWindow(this, Usual.op_Implicit(oProject));
                Functions.CenterWin(aChecker);
                aChecker.Show();
            }
        }

        public virtual void OnEdmConnectionDown(string cErrorMsg)
        {
            // Disconnects first and then shows a box with only an OK button and the Asterisk icon.
            IfcDisconnect();
            System.Windows.MessageBox.Show(Language.Language.GetLang("LANG_EDM_CONNECTION_ERROR_REPORT"), Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Opens the address the named preference holds (support videos, release notes, user guide,
        /// contact page); nothing happens when the preference is empty.
        /// </summary>
        public virtual void OpenURLFromPreference(string cPreference)
        {
            string cUrl = Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue((Infrastructure.Preferences.IUserPreferenceService)oProject.AppData, cPreference, "");
            if (!string.IsNullOrEmpty(cUrl))
            {
                // Process.Start with a single string uses the shell in .NET Framework, so an
                // address opens in the default handler for it.
                Process.Start(cUrl);
            }
        }

        public virtual void OpenSupportVideos(params Usual[] aArgs)
        {
            OpenURLFromPreference("support-videos-url");
        }

        public virtual bool IfcView 
            => !Empty(__Usual.op_Implicit(oProject.EDM)); 

        public virtual void Notify(__Symbol sMethod, Usual oObject)
        {
            Array gChild;

            // A NIL oObject becomes null before it is forwarded to the children.
            VulcanRTFuncs.Functions.Default(ref oObject, __Usual.op_Implicit((object)null));

            // After Close has set lStopNotify, no broadcast goes out.
            if (lStopNotify)
                return;

            // The children are collected once, so a child created during the broadcast is not
            // reached.
            gChild = GetAllChildren();

            for (uint x = 1; x <= ALen(gChild); ++x)
            {
                Usual lChild = gChild[(int)x - 1];
                // A WpfChildWindow is replaced by its hosted WpfUserControl, so the method is
                // looked up on the WPF control and not on the wrapper.
                if (IsInstanceOfUsual(lChild, "WpfChildWindow"))
                {
                    WpfChildWindow oWindow = (WpfChildWindow) lChild;
                    lChild = __Usual.op_Implicit(oWindow.WpfUserControl);
                }
            
                // Children that do not define sMethod are skipped, so a broadcast reaches only
                // windows that implement it. Each of those receives oObject as its one argument.
                if (IsMethod(lChild, sMethod))
                    Send(lChild, sMethod, oObject);
            }
        }

        public virtual void OpenArticleImportFromExcel(params Usual[] aArgs)
        {
            new ArticleExcelImporterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenArticleViewWindow(params Usual[] aArgs)
        {
            // This command opens the shared Midafen view in its Details perspective;
            // OpenOldArticleViewWindow builds the article view window instead.
            OpenNewMidafenFFE();
        }

        public virtual void OpenSystemDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            // Flat editor backed by the system cache manager. The report, RFP, RST and tender
            // editors below use the tabbed DynamicTabWindowEditor with their own cache managers.
            ChildAppWindow aWindow = new FlatDynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.SystemCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual int GetRoomsViewModel(params Usual[] aArgs)
        {
            // Returns a new RoomViewWindow's handle as int, the same way GetRoomTemplatesViewModel
            // does.
            int hViewModel = (int) new RoomViewWindow(this, __Usual.op_Implicit(oProject)).GetHandle();

            return hViewModel;
        }

        public virtual object GetArticleLogViewModel(object oLogWindow, int nArticleId)
        {
            object oResult;
            // Ids of 0 or less give a null article, and that null is passed on to the log window.
            Article oArticle = nArticleId > 0 ? new Article(nArticleId, Project, null, true) : null;

            // An open log window passed in is ended before the new one is built, so each call
            // replaces the previous article log. A window whose WindowClosed is true is left
            // alone.
            if (!Empty(__Usual.op_Implicit(oLogWindow)) && !IVarGet(oLogWindow, "WindowClosed"))
                Send(__Usual.op_Implicit(oLogWindow), "EndWindow");
            // Owner is NIL, unlike OpenLogWindow, which passes this shell.
            LogViewWindowItem aLog = new LogViewWindowItem(Usual._NIL, Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ARTICLE", Usual.op_Implicit(oArticle));
            aLog.Show();
            oResult = aLog;

            return oResult;
        }

        public virtual void OpenRoomNameEditorWin(params Usual[] aArgs)
        {
            var window = new RoomNameEditorViewWindow(this, __Usual.op_Implicit(oProject));
            window.Show();
        }

        public virtual ExistingEquipmentView OpenExistingEquipmentWindow(params Usual[] aArgs)
        {
            ExistingEquipmentView result;
            // The window is returned so OpenExistingArticleImportFromExcel can hand it to its
            // importer dialog.
            ExistingEquipmentView window = new ExistingEquipmentView(this, __Usual.op_Implicit(Project));
            window.Show();
            result = window;
            return result;
        }

        public virtual void OpenIntegretyRuleWindow(params Usual[] aArgs)
        {
            new IntegrityRuleListWindow(this, __Usual.op_Implicit(Project)).Show();
        }

        public virtual void OpenReleaseNotes(params Usual[] aArgs)
        {
            OpenURLFromPreference("release-notes-url");
        }

        public virtual void ShowReportOptionWindowWithExtraOptions(int nReportId, string cExtraOptions)
        {
            SetPointerHourGlass();

            JrxmlReportManager aManager = (JrxmlReportManager) oProject.ReportManager;
            // The report manager runs the report dialog with the extra options string, inside an
            // hourglass.
            aManager.RunReportShowDialog(nReportId, cExtraOptions);

            SetPointerArrow();
        }

        public virtual void ShowReportOptionWindowWithMethodResult(int nReportId, string cReportLimitType, string cReportLimitValue)
        {
            SetPointerHourGlass();

            JrxmlReportManager aManager = (JrxmlReportManager) oProject.ReportManager;
            // cReportLimitValue is passed as both of the last two arguments.
            aManager.RunReportShowDialog(nReportId, cReportLimitType, cReportLimitValue, cReportLimitValue);

            SetPointerArrow();
        }

        private void IfcConnectionStatusChangedHandler(IfcConnectionStatusChangedType status)
        {
            // The login text is refreshed before any child is notified. A reconnect is sent as a
            // disconnect followed by a connect, so listeners tear down before they rebuild. Status
            // values not listed here only refresh the text.
            SetLoginInfo();
            if (status == IfcConnectionStatusChangedType.IfcConnected)
            {
                Notify(new __Symbol("NOTIFYIFCCONNECT"), __Usual.op_Implicit((object)null));
            }
            else if (status == IfcConnectionStatusChangedType.IfcDisconnected)
            {
                Notify(new __Symbol("NOTIFYIFCDISCONNECT"), __Usual.op_Implicit((object)null));
            }
            else if (status == IfcConnectionStatusChangedType.IfcReconnected)
            {
                Notify(new __Symbol("NOTIFYIFCDISCONNECT"), __Usual.op_Implicit((object)null));
                Notify(new __Symbol("NOTIFYIFCCONNECT"), __Usual.op_Implicit((object)null));
            }
            else if (status == IfcConnectionStatusChangedType.IfcViewerModelUpdated)
            {
                Notify(new __Symbol("NOTIFYIFCVIEWERMODELUPDATED"), __Usual.op_Implicit((object)null));
            }
        }


        // IMENU METHOD

        public virtual void OpenArticleOccurrenceDynamicWindowEditor()
        {
            SetPointerHourGlass();

            // Instance editor: ArticleInstanceCacheManager with ArticleInstanceWindowCache and
            // ElementType.Instance. OpenArticleDynamicWindowEditor uses the type cache and
            // ElementType.Type.
            DynamicTabWindowEditor aWindow = new ArticleDynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.ArticleInstanceCacheManager(new global::Frontend.WPF.Services.MessageBoxService()), oProject.VOAppData.ArticleInstanceWindowCache, Domain.DynGui.ElementType.Instance);
            Functions.CenterWin(aWindow);
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenHelpDocument(params Usual[] aArgs)
        {
            OpenURLFromPreference("userguide-url");
        }
        /// <summary>
        /// Returns what Dispatch saved on the last deactivation, or null.
        /// </summary>
        public virtual object LastFocusedObject => oLastFocusedObject;

        public override Usual MenuInit(params Usual[] aArgs)
        {
            Usual oMenuEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(Usual);

            _Menu oMenu;
            // Each of the three menu kinds is checked on its own, and the method returns NIL
            // without calling base.MenuInit.
            if (IsInstanceOfUsual(IVarGet(oMenuEvent, "Menu"), "IFCMENU"))
            {
                oMenu = (_Menu) IVarGet(oMenuEvent, "Menu");
                if (!Empty(__Usual.op_Implicit(oProject.EDM)))
                {
                    // With a read-only EDM, 1209 and 1322 are enabled and 1319 is disabled. With a
                    // writable EDM, all three are enabled. With no EDM, all three are disabled.
                    if (oProject.EDM.ReadOnly)
                    {
                        oMenu.EnableItem(1209);
                        oMenu.EnableItem(1322);
                        oMenu.DisableItem(1319);
                    }
                    else
                    {
                        oMenu.EnableItem(1319);
                        oMenu.EnableItem(1209);
                        oMenu.EnableItem(1322);
                    }
                }
                else
                {
                    oMenu.DisableItem(1319);
                    oMenu.DisableItem(1209);
                    oMenu.DisableItem(1322);
                }
            }

            if (IsInstanceOfUsual(IVarGet(oMenuEvent, "Menu"), "LOGANDCHANGELISTMENU"))
            {
                oMenu = (_Menu) IVarGet(oMenuEvent, "Menu");
                ChangeListManager myChangelistManager = (ChangeListManager)oProject.ChangeListManager;
                // 1328 and 1330 are enabled only when neither session logging mode is active. 1329
                // follows change-list logging and 1331 follows log-note logging, so while one mode
                // is on, only its own item stays enabled.
                if (myChangelistManager.SessionLoggingUsingChangeList ||
                    myChangelistManager.SessionLoggingUsingLogNote)
                {
                    oMenu.DisableItem(1328);
                    oMenu.DisableItem(1330);
                }
                else
                {
                    oMenu.EnableItem(1328);
                    oMenu.EnableItem(1330);
                }

                if (myChangelistManager.SessionLoggingUsingChangeList)
                {
                    oMenu.EnableItem(1329);
                }
                else
                {
                    oMenu.DisableItem(1329);
                }

                if (myChangelistManager.SessionLoggingUsingLogNote)
                {
                    oMenu.EnableItem(1331);
                }
                else
                {
                    oMenu.DisableItem(1331);
                }
            }

            if (IsInstanceOfUsual(IVarGet(oMenuEvent, "Menu"), "DROFUSMENU"))
            {
                oMenu = (_Menu) IVarGet(oMenuEvent, "Menu");
                //Register/Unregister Archicad
                if (lAddOnInstallEnabled)
                {
                    // Install is offered while any add-on is missing or out of date, and uninstall
                    // while any is installed, as computed in ArchiCadRegistration.
                    oMenu.EnableItem(1374);
                }
                else
                {
                    oMenu.DisableItem(1374);
                }

                if (lAddOnUninstallEnabled)
                {
                    oMenu.EnableItem(1375);
                }
                else
                {
                    oMenu.DisableItem(1375);
                }
            }

            return Usual._NIL;
        }

        public virtual void OpenArticleDynamicWindowEditor()
        {
            SetPointerHourGlass();

            // Type editor: ArticleTypeCacheManager, built with the current user, paired with
            // ArticleTypeWindowCache and ElementType.Type.
            DynamicTabWindowEditor aWindow = new ArticleDynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.ArticleTypeCacheManager(oProject.User, new global::Frontend.WPF.Services.MessageBoxService()),oProject.VOAppData.ArticleTypeWindowCache, Domain.DynGui.ElementType.Type);
            Functions.CenterWin(aWindow);
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenArticleUpdateFromExcel(params Usual[] aArgs)
        {
            new ArticleExcelUpdaterDialog(this, oProject).Show(3);
        }

        public virtual void OpenLogWindow(params Usual[] aArgs)
        {
            // Log window owned by this shell for the whole project, with no article filter passed.
            LogViewWindowItem aLog = new LogViewWindowItem(this, Usual.op_Implicit(Project));
            aLog.Show();
        }

        public virtual bool WelcomeWindowIsActive { set { lWelcomeWindowIsActive = value; } }

        public virtual void OpenOldArticleViewWindow(params Usual[] aArgs)
        {
            ChildAppWindow oWindow;

            // When the flag is set, the first ARTICLEVIEWWINDOW child is shown again. If the flag
            // is set but no such child exists, nothing opens.
            if (lArticleViewIsActive)
            {
                Array gChild = GetAllChildren();

                uint nCount = ALen(gChild);
                for (uint i = 1; i <= nCount; ++i)
                {
                    if (IsInstanceOf(gChild[(int)i -1], "ARTICLEVIEWWINDOW"))
                    {
                        oWindow = (ChildAppWindow)gChild[(int) i - 1];
                        oWindow.Show();
                        break;
                    }
                }
            }
            else
            {
                SetPointerHourGlass();
                oWindow = new ArticleViewWindow(this, Usual.op_Implicit(Project));
                Functions.CenterWin(oWindow);
                oWindow.Show();
                // The flag is set after Show. It has to be cleared through ArticleViewIsActive
                // when the window goes away, or later calls will only search for it.
                lArticleViewIsActive = true;

                SetPointerArrow();
            }
        }

        public virtual void OpenRFPTemplateWindow(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            ChildAppWindow aWindow = new RFPTemplateWindow(this, Usual.op_Implicit(oProject));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenFunctionProgramNoParams()
        {
            // Forwards to the parameterless OpenFunctionProgram, which opens or reuses the room
            // view.
            OpenFunctionProgram();
        }

        public virtual void OpenReportDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            DynamicTabWindowEditor aWindow = new DynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.ReportCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenBugView(params Usual[] aArgs)
        {
            // Shows an error box with fixed text and opens no bug view.
            new ErrorBox(this, "Not implemented").Show();
        }

        public virtual void OpenDrawingModule()
        {
            Pointer = new Pointer(5);
            var aModel = new Graph.ViewModel.MainViewModel();
            Graph.View.FunctionPlannerControl view = new Graph.View.FunctionPlannerControl();
            // The view is wrapped before its DataContext is set, and the close command is taken
            // from the view model, so both are in place before Show.
            WpfChildWindow oChild = new WpfChildWindow(this, Usual.op_Implicit(view));
            oChild.Caption = Language.Language.GetLang("LANG_DRAWING_MODULE");
            oChild.Size = new Dimension(1000, 600);
            oChild.CloseCommand = aModel.WindowCloseCommand;
            view.DataContext = aModel;
            Functions.CenterWin(oChild);
            oChild.Show();

            Pointer = new Pointer(6);
        }

        public virtual void OpenExistingArticleImportFromExcel(params Usual[] aArgs)
        {
            // OpenExistingEquipmentWindow runs first and its window goes to the importer dialog as
            // the third argument.
            new ExistingArticleExcelImporterDialog(this, oProject, OpenExistingEquipmentWindow()).Show(3);
        }

        public virtual void OpenRFPViewFilterWindow(params Usual[] aArgs)
        {
            var cacheManager = new global::Desktop.Common.DynGui.Manager.RdsCacheManager(new global::Frontend.WPF.Services.MessageBoxService());
            var windowCache = oProject.RFPWindowCache;
            // Unsaved changes in the RFP window cache are checked before the admin window opens.
            if (cacheManager.HasAnyChildrenChanged(windowCache))
            {
                MessageBoxResult result;

                string lm = "";
                lm = cacheManager.ConfirmSavingCacheMessage;
                result = System.Windows.MessageBox.Show(lm, Language.Language.GetLang("LANG_DYNAMIC_GUI_HAS_CHANGED"), MessageBoxButton.YesNo, MessageBoxImage.Question );

                // Only a Yes answer saves the changes, through a new SqlExecuter. A No answer
                // discards them.
                if (result == MessageBoxResult.Yes)
                {
                    cacheManager.Save(windowCache, new Torvoza.Galtenix.Library.SqlExecuter());
                }

                // The cache is invalidated whatever the answer, but only when something had
                // changed.
                cacheManager.InvalidateCache(oProject.VOAppData);
            }

            // The admin window opens in every case, after any prompt.
            new RfpViewAdminWindow(this, __Usual.op_Implicit(oProject)).Show();
        }

        public virtual void OpenFPDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            ChildAppWindow aWindow = new FlatDynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.FunctionProgramCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenReportViewWindow()
        {
            SetPointerHourGlass();
            ReportViewWindow oWindow = new ReportViewWindow(this, Usual.op_Implicit(Project));
            Functions.CenterWin(oWindow);
            oWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenProductExcelUpdaterDialog()
        {
            new ProductExcelUpdaterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void ReportBug(params Usual[] aArgs)
        {
            OpenURLFromPreference("contact-support-url");
        }

        public virtual bool OpenIfcFile()
        {
            Vo.Library.IfcConfiguration oConfiguration = null;
            string cFileName = "";



            // The dialog starts with an empty file name, and the configuration stays null until a
            // name is found below.
            OpenDialog aOpenDialog = new OpenDialog(this, cFileName);
            aOpenDialog.SetFilter(new Usual[]
                {
                    new Array
                        {
                            "*.ifc",
                            "*.XML;*.IFCXML"
                        },
                    new Array
                        {
                            "IFC STEP P21",
                            "IFC XML",
                            "IFC XML"
                        },
                    1
                });
            // Multi-select is allowed, so FileName can come back as an array; the read-only
            // checkbox is hidden.
            aOpenDialog.SetStyle(OFN_ALLOWMULTISELECT);
            aOpenDialog.SetStyle(OFN_HIDEREADONLY);

            // A cancelled dialog returns false without touching the EDM link.
            if (aOpenDialog.Show())
            {
                try
                {
                    // Any existing EDM link is closed before a new connection is made.
                    if (!Empty(__Usual.op_Implicit(oProject.EDM)))
                        IfcDisconnect();

                    Array gFileNames;
                    // A single name is wrapped into a one-element array so the rest of the method
                    // handles one file and many files the same way.
                    if (IsArray(aOpenDialog.FileName))
                    {
                        gFileNames = (Array)aOpenDialog.FileName;
                    }
                    else
                    {
                        gFileNames = new Array(aOpenDialog.FileName);
                    }

                    // An empty selection returns false.
                    if (ALen(gFileNames) < 1)
                    {
                        return false;
                    }

                    Pointer = new Pointer(5);
                    // When the local database cannot be initialized, the connection window opens
                    // and the method returns true, so callers see a handled path and not a cancel.
                    ProjectLibrary.EDMConnectionManager aEDMConnectionManager = ProjectLibrary.EDMConnectionManager.CreateWithNewConnection(oProject);
                    var aParameters = new ProjectLibrary.EDMLocalModelConnectionParameters(oProject);
                    if (!aEDMConnectionManager.InitializeLocalDatabase(aParameters))
                    {
                        Pointer = new Pointer(6);
                        IfcLogin();
                        return true;
                    }

                    //Create and select the new model we want to add the files to
                    String cModelName = System.IO.Path.GetFileNameWithoutExtension(gFileNames[0]);
                    cModelName = aEDMConnectionManager.GetValidNameForEDM(cModelName);
                    aEDMConnectionManager.DeleteModelsWithSimilarNames(aParameters.TargetWorkSpace, cModelName);
                    aEDMConnectionManager.CreateModel(aParameters.TargetWorkSpace, cModelName);
                    aEDMConnectionManager.SetModel(aParameters.TargetWorkSpace, cModelName);
                    aParameters.SelectModel = cModelName;
                    aParameters.SavePreferences(oProject);

                    //Add the files to the model in their current order. The IDs created should be ascending in the same order as the inputfiles
                    for (uint i = 1; i <= ALen(gFileNames); ++i)
                    {
                        // 1-based loop over a 0-based array. Segments are added in selection
                        // order.
                        aEDMConnectionManager.AddSegment(gFileNames[(int)i - 1], aParameters.TargetWorkSpace, cModelName);
                    }
                    

                    //Set projects configuration. If the config is still empty open configuration window.
                    string cConfigurationName = oProject.ReadRegistryProjectPreference("IfcLastUsedConfiguration");
                    // The last used configuration comes from the project's registry preference. If
                    // the name is empty or not found, "BASIC" is tried next.
                    if (!Empty(cConfigurationName))
                    {
                        oConfiguration = Vo.Library.IfcConfiguration.GetConfiguration(oProject.Connection, cConfigurationName);
                    }
                    if (Empty(__Usual.op_Implicit(oConfiguration)))
                    {
                        //When we don't have a configuration use the default
                        oConfiguration = Vo.Library.IfcConfiguration.GetConfiguration(oProject.Connection, "BASIC");
                    }

                    // SetProjectConnection receives the configuration even when it is still empty.
                    // In that case the connection window opens afterwards instead of the viewer
                    // model update.
                    aEDMConnectionManager.SetProjectConnection(oConfiguration);

                    Pointer = new Pointer(6);

                    if (Empty(__Usual.op_Implicit(oConfiguration)))
                    {
                        IfcLogin();
                    }
                    else
                    {
                        aEDMConnectionManager.UpdateViewerModel(true);
                    }

                    return true;
                }
                catch (ApplicationException aE)
                {
                    // Same error rule as Close. After an EDM error is shown, control falls through
                    // to return false.
                    if (aE.GetType() == typeof(Library.EdmException) || aE.GetType() == typeof(ProjectLibrary.EdmManagerException))
                    {
                        Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), aE.Message, this);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return false;
        }

        public virtual void OpenPurchaseWindow()
        {
            ChildAppWindow oWindow;

            // Same single-instance pattern as the article view. A new purchase window gets a 950
            // by 600 size and is not centred.
            if (lPurchaseViewIsActive)
            {
                Array gChild = GetAllChildren();

                uint nCount = ALen(gChild);
                for (uint i = 1; i <= nCount; ++i)
                {
                    if (IsInstanceOf(gChild[(int)i -1], "PURCHASEVIEWWINDOW"))
                    {
                        oWindow = (ChildAppWindow)gChild[(int) i - 1];
                        oWindow.Show();
                        break;
                    }
                }
            }
            else
            {
                SetPointerHourGlass();
                oWindow = new PurchaseViewWindow(this, __Usual.op_Implicit(Project)) {Size = new Dimension(950, 600)};
                oWindow.Show();

                lPurchaseViewIsActive = true;
                SetPointerArrow();
            }
        }

        public virtual void OpenRFPDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            DynamicTabWindowEditor aWindow = new DynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.RdsCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenRFPZoneFilterWindow(params Usual[] aArgs)
        {
            new RfpZoneAdminWindow(oProject.ShellWindow, oProject).Show();
        }

        public virtual void OpenRoomImportFromExcel(params Usual[] aArgs)
        {
            // When the room manager has no LevelNames, an information box with no owner appears
            // and the importer is not opened.
            if (Empty(IVarGet(oProject.RoomManager, "LevelNames")))
            {
                Functions.InformationBox(
                    Language.Language.GetLang("LANG_NO_LEVELS_DEFINED"),
                    Language.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
            }
            else
                new RoomExcelImporterDialog(this, oProject).Show(3);
        }

        public virtual void OpenRoomEquipmentFromExcel(params Usual[] aArgs)
        {
            new RoomEquipmentExcelImportDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenStandardRoomImportFromExcel(params Usual[] aArgs)
        {
            new StandardRoomExcelImporterDialog(this, oProject).Show(3);
        }

        public virtual void OpenStandardRoomEquipmentFromExcel(params Usual[] aArgs)
        {
            new StandardRoomEquipmentExcelImportDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenRoomImportDocuments()
        {
            new RoomDocumentImporterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenArticleImportImages()
        {
            new ArticleImageImporterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual void OpenSystemAndComponentImportFromExcel()
        {
            new SystemAndComponentImporterDialog(this, oProject).Show(3);
        }

        public virtual void OpenFinishesImportForRoomFromExcel()
        {
            new FinishesForRoomExcelImporterDialog(this, oProject).Show(3);
        }

        public virtual void OpenRoomSurfaceTreatementTemplateWindow(params Usual[] aArgs)
        {
            SetPointerHourGlass();

            ChildAppWindow oChild = new RoomSurfaceTreatmentTemplateWindow(this, __Usual.op_Implicit(oProject));
            oChild.Show();

            SetPointerArrow();
        }

        public virtual void OpenRoomUpdateFromExcel(params Usual[] aArgs)
        {
            new RoomExcelUpdaterDialog(this.GetHandle(), oProject).Show(3);
        }

        public virtual RoomViewWindow OpenRoomViewWindow()
        {
            RoomViewWindow oWindow = null;
            // Returns the reused or the new window. It is null when the flag is set but no
            // ROOMVIEWWINDOW child is found. Both OpenFunctionProgram overloads use the result.
            if (lRoomViewIsActive)
            {
                Array gChild = GetAllChildren();

                uint nCount = ALen(gChild);
                for (uint i = 1; i <= nCount; ++i)
                {
                    if (IsInstanceOf(gChild[(int)i - 1], "ROOMVIEWWINDOW"))
                    {
                        // The child is unwrapped from its Usual before the cast to RoomViewWindow.
                        oWindow = (RoomViewWindow)__Usual.ToObject(gChild[(int) i - 1]);
                        oWindow.Show();
                        break;
                    }
                }

                return oWindow;
            }
            else
            {
                SetPointerHourGlass();
                oWindow = new RoomViewWindow(this, __Usual.op_Implicit(Project));
                Functions.CenterWin(__Usual.op_Implicit(oWindow));
                oWindow.Show();

                // The flag is set only after the window has been centred and shown.
                // RoomViewIsActive is the only flag here with a getter too.
                lRoomViewIsActive = true;
                SetPointerArrow();

                return oWindow;
            }
        }

        public virtual void OpenRSTDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            DynamicTabWindowEditor aWindow = new DynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.RoomSurfaceTreatmentCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenStandardRoomWindow()
        {
            ChildAppWindow oWindow;
            // Same single-instance pattern. A new standard room window is centred, and the flag is
            // cleared through StandardRoomWindowIsActive.
            if (lStandardRoomWindowIsActive)
            {
                var gChild = GetAllChildren();

                uint nCount = ALen(gChild);
                for (uint i = 1; i <= nCount; ++i)
                {
                    if (IsInstanceOf(gChild[(int)i - 1], "STANDARDROOMWINDOW"))
                    {
                        oWindow = (ChildAppWindow)gChild[(int) i - 1];
                        oWindow.Show();
                        break;
                    }
                }
            }
            else
            {
                SetPointerHourGlass();
                oWindow = new StandardRoomWindow(this, Usual.op_Implicit(oProject));
                Functions.CenterWin(oWindow);
                oWindow.Show();

                lStandardRoomWindowIsActive = true;
                SetPointerArrow();
            }
        }

        public virtual void SetLoginInfo(params Usual[] aArgs)
        {
            string cInfo = "";
            // Produces "user@server/database", for example "u1@srv/db". With an EDM link, "  IFC:
            // " and the connection string are appended.
            cInfo = oProject.User.UserName + "@" + ((ProjectBase) oProject).AppData.ServerName + "/" + ((ProjectBase) oProject).AppData.DatabaseName;

            if (!Empty(__Usual.op_Implicit(oProject.EDM)))
            {
                cInfo += "  IFC: " + oProject.EDM.ConnectionString;
            }

            // Padded with two tabs in front and six spaces behind before it is sent.
            cInfo = "\t\t" + cInfo + "      ";
            if (!Empty(StatusBar))
            {
                // Sent to the status bar with LOGININFO as the second argument, only when a status
                // bar exists.
                Send(StatusBar, new __Symbol("SETTEXT"), cInfo, new __Symbol("LOGININFO"));
            }
            if (!Empty(__Usual.op_Implicit(oProject.EDM)) && !Empty(StatusBar))
            {
                var aStatus = oProject.EDM.ViewerModelFileGenerationStatus;
                // Valid clears the permanent text, sets the normal text and shows a balloon.
                // Invalid changes only the status text. Generating and Downloading set the
                // permanent text and show a balloon. Checking sets only the permanent text.
                if (aStatus == ViewerModelFileGenerationStatus.Valid)
                {
                    IVarPut(StatusBar, "PermanentText", "");
                    IVarPut(StatusBar, "TextValue", Language.Language.GetLang("3D Viewer model ready"));
                    ShowNotification(Language.Language.GetLang("3D Viewer model ready"));
                }
                else if (aStatus == ViewerModelFileGenerationStatus.Invalid)
                {
                    IVarPut(StatusBar, "PermanentText", "");
                    IVarPut(StatusBar, "TextValue", Language.Language.GetLang("Invalid 3D Viewer model"));
                }
                else if (aStatus == ViewerModelFileGenerationStatus.Generating)
                {
                    IVarPut(StatusBar, "PermanentText", Language.Language.GetLang("Generating 3D Viewer model..."));
                    ShowNotification(Language.Language.GetLang("Generating 3D Viewer model..."));
                }
                else if (aStatus == ViewerModelFileGenerationStatus.Downloading)
                {
                    IVarPut(StatusBar, "PermanentText", Language.Language.GetLang("LANG_DOWNLOADING_3D_DATA"));
                    ShowNotification(Language.Language.GetLang("LANG_DOWNLOADING_3D_DATA"));
                }
                else if (aStatus == ViewerModelFileGenerationStatus.Checking)
                {
                    IVarPut(StatusBar, "PermanentText", Language.Language.GetLang("Checking 3D model"));
                }
            }

            ApplicationExec(1);
        }

        public virtual void OpenSupplierWindow(params Usual[] aArgs)
        {
            ChildAppWindow oWindow;
            // Same single-instance pattern. A new supplier window is shown without centring.
            if (lSupplierViewIsActive)
            {
                Array gChild = GetAllChildren();

                uint nCount = ALen(gChild);
                for (uint i = 1; i <= nCount; ++i)
                {
                    if (IsInstanceOf(gChild[(int)i - 1], "SUPPLIERVIEWWINDOW"))
                    {
                        oWindow = (ChildAppWindow)gChild[(int) i - 1];
                        oWindow.Show();
                        break;
                    }
                }
            }
            else
            {
                SetPointerHourGlass();
                oWindow = new SupplierViewWindow(this, Usual.op_Implicit(Project));
                oWindow.Show();

                lSupplierViewIsActive = true;
                SetPointerArrow();
            }
        }

        public virtual void OpenTdbTypeViewTypesEditor(params Usual[] aArgs)
        {
            new TdbTypeViewAdminWindow(this, oProject).Show();
        }

        public virtual void OpenTdbUserViewTypesEditor(params Usual[] aArgs)
        {
            new TdbUserViewAdminWindow(this, oProject).Show();
        }


        public virtual void OpenTenderDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            DynamicTabWindowEditor aWindow = new DynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.PurchaseAndConsignationCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            aWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenMIDAFEN(params Usual[] aArgs)
        {
            new TdbViewWindow(this, __Usual.op_Implicit(oProject)).Show();
        }

        public virtual void OpenNewMidafenFFE(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            // All four Midafen commands share the instance from GetInstance(oProject) and differ
            // only in the perspective shown. Only this one sets the hourglass.
            var viewModel = MidafenViewModel.GetInstance(oProject);
            viewModel.Perspectives.ShowPerspective(global::Desktop.Common.Perspective.PerspectiveTypes.Details);
            viewModel.View.Show();
            viewModel.View.BringToFront();
            SetPointerArrow();
        }

        public virtual void OpenNewMidafenDocuments(params Usual[] aArgs)
        {
            var viewModel = MidafenViewModel.GetInstance(oProject);
            viewModel.Perspectives.ShowPerspective(global::Desktop.Common.Perspective.PerspectiveTypes.Documents);
            viewModel.View.Show();
            viewModel.View.BringToFront();
        }

        public virtual void OpenNewMidafenCompanies(params Usual[] aArgs)
        {
            var viewModel = MidafenViewModel.GetInstance(oProject);
            viewModel.Perspectives.ShowPerspective(global::Desktop.Common.Perspective.PerspectiveTypes.Companies);
            viewModel.View.Show();
            viewModel.View.BringToFront();
        }

        public virtual void OpenNewMidafenDataSource(params Usual[] aArgs)
        {
            // -1 means no export is preselected, because only ids above 0 are looked up. null
            // means no close action.
            OpenExcelConfigWindow(-1, null);
        }

        /// <summary>
        /// 009's Excel export editor opens on its scope's selected export: the export with this id, if one is
        /// chosen, is selected there before the editor is made.
        /// </summary>
        public static void SelectExcelExportForEditor(int nExportId)
        {
            // For example, an id of 0 or -1 skips the lookup, and a GetItem result of null skips
            // the selection too. Otherwise the export is put into the shared mediator selection.
            var oExport = nExportId > 0 ? global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Infrastructure.ORM.IDbItemBuilderFactory>().Get<global::Domain.ExcelExport>().GetItem(nExportId) : null;
            if (oExport != null)
            {
                global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Frontend.Infrastructure.Notification.Mediator>().For<global::Domain.ExcelExport>().Selection.Set(new[] { oExport });
            }
        }

        public virtual void OpenExcelConfigWindow(int nExportId, System.Action oCloseAction)
        {
            // 009's Excel export editor (062's SYVARO.ExcelExport is its older copy): the factory gives the view its view model.
            SelectExcelExportForEditor(nExportId);
            var view = global::Frontend.Infrastructure.DI.Container.Instance.Get<global::Desktop.Reports.ExcelExport.IExcelExportDialogViewFactory>().Create();
            WpfChildWindow oChild = new WpfChildWindow(this, Usual.op_Implicit(view));
            oChild.Caption = Language.Language.GetLang("LANG_EXCEL_REPORTS");
            oChild.Size = new Dimension(800, 600);
            // The close action is set on the child before Show, so it is in place when the window
            // first appears.
            oChild.CloseAction = oCloseAction;
            Functions.CenterWin(oChild);
            oChild.Show();
        }


        public virtual void OpenNewMidafenSystems(params Usual[] aArgs)
        {
            var viewModel = MidafenViewModel.GetInstance(oProject);
            viewModel.Perspectives.ShowPerspective(global::Desktop.Common.Perspective.PerspectiveTypes.Systems);
            viewModel.View.Show();
            viewModel.View.BringToFront();
        }

        public virtual void OpenMidafenDynamicWindowEditor(params Usual[] aArgs)
        {
            SetPointerHourGlass();
            ChildAppWindow oWindow = new FlatDynamicTabWindowEditor(this.GetHandle(), oProject, new global::Desktop.Common.DynGui.Manager.MidafenCacheManager(new global::Frontend.WPF.Services.MessageBoxService()));
            oWindow.Show();

            SetPointerArrow();
        }

        public virtual void OpenWelcomeWindow(params Usual[] aArgs)
        {
            // Each call builds a new view model and view. The caption joins LANG_WELCOME, the
            // project's Constructor and its Name.
            var model = new WelcomeWindowViewModel(oProject, this);
            var view = new View.WelcomeWindow { DataContext = model };

            WpfChildWindow oChild = new WpfChildWindow(this, Usual.op_Implicit(view));
            oChild.Caption = Language.Language.GetLang("LANG_WELCOME") + " " + oProject.Constructor + " - " + oProject.Name;
            oChild.Size = new Dimension(650, 485);
            oChild.Show();
            Functions.CenterWin(oChild);
        }

        public override Usual Resize(params Usual[] aArgs)
        {
            Usual oResizeEvent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : default(Usual);

            // The base resize runs first, then the welcome window is recentred. The method always
            // returns NIL.
            base.Resize(oResizeEvent);

            if (!Empty(oWelcomeWindow))
            {
                Functions.CenterWin(oWelcomeWindow);
            }

            return Usual._NIL;
        }

        public virtual Project Project => oProject;

        public virtual bool PurchaseViewIsActive { set { lPurchaseViewIsActive = value; } }

        public override Usual QueryClose(params Usual[] aArgs)
        {
            // A connection object that exists but is not connected lets the window close without
            // asking. When there is no connection object, the preference check decides.
            if (!Empty(__Usual.op_Implicit(oProject.Connection)) && !oProject.Connection.Connected)
                return true;
            else
            {
                // NoConfirmOnExit skips the prompt. Otherwise the Yes/No answer decides whether
                // the window may close.
                if (oProject.AppData.GetPreferenceValueAsLogic("NoConfirmOnExit"))
                    return true;
                else
                {
                    if (Functions.YesNoBox(Language.Language.GetLang("LANG_QUIT"), Language.Language.GetLang("LANG_LONG_QUIT"), this))
                        return true;
                    else
                        return false;
                }
            }
        }

        public virtual bool RoomViewIsActive
        {
            get { return lRoomViewIsActive; }
            set { lRoomViewIsActive = value; }
        }

        public virtual void SaveIfcModel(params Usual[] aArgs)
        {
            SaveAsDialog aSaveAsDialog;
            string lFileName = "";

            // Without an EDM link there is no model to save.
            if (Empty(__Usual.op_Implicit(oProject.EDM)))
                return;

            // The manager is created before the dialog, from the existing project connection.
            var aEdmManager = ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject);

            aSaveAsDialog = new SaveAsDialog(this, lFileName);
            aSaveAsDialog.SetFilter(new Usual[]
                {
                    new Array
                        {
                            "*.ifc",
                            "*.XML;*.IFCXML"
                        },
                    new Array
                        {
                            "IFC STEP P21",
                            "IFC XML",
                            "IFC XML"
                        },
                    1
                });

            bool lXmlSpeficied = false;
            if (aSaveAsDialog.Show())
            {
                lFileName = aSaveAsDialog.FileName;
                // Filter 1 with "site" gives "site.ifc". Filter 2 with "site" gives "site.xml" and
                // sets the XML flag. At searches the whole name, so a name that already holds
                // ".ifc" anywhere gets nothing appended.
                if (aSaveAsDialog.FilterIndex == 1)
                {
                    if (At(".ifc", lFileName) == 0)
                        lFileName += ".ifc";
                }
                else
                {
                    if (At(".xml", lFileName) == 0)
                        lFileName += ".xml";
                    lXmlSpeficied = true;
                }
            }

            // A cancelled dialog leaves the name empty, so nothing is downloaded.
            if (!Empty(lFileName))
            {
                oPointer = new Pointer(5);
                try
                {
                    // The finally block restores the arrow cursor even when a non-EDM exception is
                    // rethrown.
                    aEdmManager.DownloadModelAsFile(lFileName, lXmlSpeficied, true);
                }
                catch (ApplicationException aE)
                {
                    if (aE.GetType() == typeof(Library.EdmException) || aE.GetType() == typeof(ProjectLibrary.EdmManagerException))
                    {
                        Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), aE.Message, this);
                    }
                    else
                    {
                        throw;
                    }
                }
                finally
                {
                    oPointer = new Pointer(6);
                }
            }
        }

        public virtual void RevitDeregistration()
        {
            // The installer DLL is looked up in the directory of the executing assembly. When the
            // file is missing, only a trace line is written.
            String RevitInstallerDll = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\\\RevitPluginInstaller.dll";
            
            if (!System.IO.File.Exists(RevitInstallerDll))
            {
                Trace.WriteLine("Revit Deregistration: FAILED. File does not exist");
                return;
            }

            try
            {
                Assembly myAss = Assembly.LoadFile(RevitInstallerDll);
                // ignoreCase is true and throwOnError is false, so the type name is matched
                // without regard to case.
                Type myType = myAss.GetType("Torvoza.Galtenix.RevitPluginInstaller", false, true);

                String ResultMessage = "";
                // Invokes the static Uninstall with no arguments and shows its result string when
                // that string is not empty.
                ResultMessage = (String)myType.InvokeMember("Uninstall", BindingFlags.InvokeMethod, null, myType, (Object[])System.Array.CreateInstance(typeof(System.Object), 0));

                if (!Empty(ResultMessage))
                {
                    Functions.InformationBox("Plugin uninstallation", ResultMessage, null);
                }
            }
            catch (Exception excp)
            {
                string uninstallError = "";

                // InvokeMember wraps exceptions thrown inside the invoked method in
                // TargetInvocationException, so the inner message is the one Uninstall raised.
                if (!Empty(__Usual.op_Implicit(excp.InnerException)))
                {
                    uninstallError = excp.InnerException.Message;
                }
                else
                {
                    uninstallError = excp.Message;
                }

                new ErrorBox(Usual._NIL, "Revit registration failed: " + uninstallError).Show();
            }
        }

        public virtual unsafe void ShowNotification(string text)
        {
            // Created on first use and reused after that.
            if (Empty(__Usual.op_Implicit(oNotifyIcon)))
                oNotifyIcon = new NotifyIcon();
            // Visibility is switched off before the icon is set and back on afterwards.
            oNotifyIcon.Visible = false;
            oNotifyIcon.Icon = System.Drawing.Icon.FromHandle((IntPtr) new ICONROFUS().Handle());
            oNotifyIcon.Visible = true;

            // The balloon has an empty title, an info icon and a 5000 ms timeout.
            oNotifyIcon.ShowBalloonTip(5000, "", text, ToolTipIcon.Info);
        }

        public virtual void SetPointerArrow(params Usual[] aArgs)
        {
            Pointer = new Pointer(6);
        }

        public virtual void StartSessionLogChangeList(params Usual[] aArgs)
        {
            ChangeListManager aChangeListManager = (ChangeListManager)oProject.ChangeListManager;
            if (aChangeListManager.BeginLogToSessionChangeList(false, this))
            { 
                Functions.InformationBox(
                    Language.Language.GetLang("LANG_WARNING"),
                    Language.Language.GetLang("LANG_WARN_USE_OF_SESSION_LOG"),
                    this);
            }
        }

        public virtual void SetPointerHourGlass(params Usual[] aArgs)
        {
            Pointer = new Pointer(5);
        }

        public virtual bool StandardRoomWindowIsActive { set { lStandardRoomWindowIsActive = value; } }

        public virtual void StopSessionLogChangeList(params Usual[] aArgs)
        {
            ChangeListManager aChangeListManager = (ChangeListManager)oProject.ChangeListManager;
            // Both stop commands call the same commit. The logging mode is not passed, unlike the
            // two start commands.
            aChangeListManager.CommitLogToSessionChangeList();
        }

        public virtual void StopSessionLogWithNote(params Usual[] aArgs)
        {
            ChangeListManager aChangeListManager = (ChangeListManager)oProject.ChangeListManager;
            aChangeListManager.CommitLogToSessionChangeList();
        }

        public virtual bool SupplierViewIsActive { set { lSupplierViewIsActive = value; } }

        public virtual bool SwitchIfcView(Vulcan.VO.Window oSender)
        {
            // Broadcasts SWITCHIFCVIEW with the sender to every child that defines it, then
            // returns IfcView.
            Notify(new __Symbol("SWITCHIFCVIEW"), oSender);
            return IfcView;
        }

        public virtual void WindowCascade(params Usual[] aArgs)
        {
            Arrange(1);
        }

        public virtual void WindowTile(params Usual[] aArgs)
        {
            Arrange(2);
        }

        public virtual void OpenFunctionProgram()
        {
            // Opens or reuses the room view and then shows its function program.
            RoomViewWindow aViewWindow = OpenRoomViewWindow();
            aViewWindow.ShowFunctionProgram();
        }

        public virtual void OpenFunctionProgram(AbstractRoomLevel oRoomLevel)
        {
            RoomViewWindow aViewWindow = OpenRoomViewWindow();
            aViewWindow.ShowFunctionProgram(oRoomLevel);
        }

        public virtual void OpenRFPWindow(AbstractRoom oRoom)
        {
            var pManager = (RoomManager) oProject.RoomManager;
            // Room editing goes through the room manager's EditRFP, with null and false as the
            // other arguments.
            pManager.EditRFP(oRoom, null, false);
        }

        public virtual void OpenArticleWindow(Article oArticle)
        {
            var pManager = (ArticleManager) oProject.ArticleManager;
            pManager.OpenArticle(oArticle, null);
        }

        public virtual void ArchiCadRegistration()
        {
            if (oAddOnInstaller == null)
                return;

            // The running check happens only when some add-on is already installed. If it fails,
            // the method returns before anything is registered or any flag changes.
            if (oAddOnInstaller.AnyAddOnInstalled() && !Installer.EnsureArchiCADNotRunning())
                return;

            oAddOnInstaller.Register();

            // Recomputed for MenuInit: install stays enabled unless every add-on is installed and
            // up to date, and uninstall is enabled while any add-on is installed.
            lAddOnInstallEnabled = !oAddOnInstaller.AllAddOnInstalledAndUpToDate();
            lAddOnUninstallEnabled = oAddOnInstaller.AnyAddOnInstalled();
        }

        public virtual void ArchiCadUninstallation()
        {
            if (oAddOnInstaller == null)
                return;

            if (oAddOnInstaller.AnyAddOnInstalled() && !Installer.EnsureArchiCADNotRunning())
                return;

            oAddOnInstaller.UnRegister();

            // Same flag rule after unregistering, so the DROFUSMENU items follow the installer's
            // new state.
            lAddOnInstallEnabled = !oAddOnInstaller.AllAddOnInstalledAndUpToDate();
            lAddOnUninstallEnabled = oAddOnInstaller.AnyAddOnInstalled();
        }

        public virtual void PerformGarbageCollection()
        {
            Pointer = new Pointer(5);

            // Two rounds: the second collection reclaims objects whose finalizers ran during the
            // first wait.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            Pointer = new Pointer(6);
        }

        /// <summary>
        /// One-argument codeblock that AScan evaluates for each project in RefreshSettings. Eval
        /// returns true for the item whose Number equals the stored project number.
        /// </summary>
        private sealed class ProjectNumberBlock : Codeblock
        {
            private readonly string cNumber;

            internal ProjectNumberBlock(string cNumber) : base(1)
            {
                this.cNumber = cNumber;
            }

            public override Usual Eval(params Usual[] aArgs)
            {
                Usual oItem = _BlockArg(aArgs, 0);
                // Reads the item's Number through IVarGet and compares it with cNumber.
                return IVarGet(oItem, "Number") == cNumber;
            }
        }
    }
}
