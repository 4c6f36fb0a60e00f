/*
 * Builds the welcome window's list of titled commands and hosts that view in a frameless child
 * window. The view model's constructor fills Commands in a fixed order and adds each optional
 * entry only when the user's matching rights value is at most 3. Each command forwards to one
 * method of the ProjectWindow the view model was given. WelcomeWindowCommand pairs a
 * language-table title with its DelegateCommand for binding. The child window strips caption and
 * border styles from its native handle, swallows one event in Dispatch, and restores a zoomed
 * window when it gains focus.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Media;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Images;
using Frontend.WPF.ViewModel;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;

namespace ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WelcomeWindowViewModel : ViewModelBase
    {
        protected Project       oProject;
        protected ArrayList   oCommands;
        protected ProjectWindow oProjectWindow;
        public WelcomeWindowViewModel(Project oProject, ProjectWindow oProjectWindow)
        {
            this.oProject = oProject;
            this.oCommands = new ArrayList();
            this.oProjectWindow = oProjectWindow;

            // Room view is always first and reports always last, so the list holds 2 to 8 entries.
            // For example, a user whose RoomRights is 3 and whose other rights are all 4 sees room
            // view, standard room list, function program and reports.
            oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_ROOM_VIEW"), new DelegateCommand(OpenRoomWindow)));

            // Rights are compared as integers, and this one check adds two entries.
            if ((int)oProject.User.RoomRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_OPEN_STANDARD_ROOM_LIST"), new DelegateCommand(OpenStandardRoomWindow)));
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_FUNCTION_PROGRAM"), new DelegateCommand(OpenFunctionProgram)));
            }

            if ((int)oProject.User.EquipmentRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_ARITCLEWINDOW"), new DelegateCommand(OpenArticleWindow)));
            }

            if ((int)oProject.User.SystemRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_SYSTEMS"), new DelegateCommand(OpenSystemsWindow)));
            }

            if ((int)oProject.User.TenderRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE"), new DelegateCommand(OpenPurchaseWindow)));
            }

            if ((int)oProject.User.TdbRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_MIDAFEN_SHORT"), new DelegateCommand(OpenTdbWindow)));
            }
            
            oCommands.Add(new WelcomeWindowCommand(Language.GetLang("LANG_REPORTS"), new DelegateCommand(OpenReportWindow)));
        }

        /// <summary>
        /// Each Open method ignores param and forwards to the ProjectWindow passed to the
        /// constructor.
        /// </summary>
        public virtual void OpenDocumentsWindow(Object param)
        {
            oProjectWindow.OpenNewMidafenDocuments();
        }

        public virtual void OpenDrawingWindow(Object param)
        {
            oProjectWindow.OpenDrawingModule();
        }

        /// <summary>
        /// Returns the field itself rather than a copy. Entries are added only in the constructor.
        /// </summary>
        public virtual ArrayList Commands
        {
            get
            {
                return oCommands;
            }
        }

        public virtual Project Project
        {
            get
            {
                return oProject;
            }
        }

        public virtual ImageSource ProjectImage
        {
            get
            {
                // Converts the bitmap again on every read. A missing bitmap gives null instead of
                // an image.
                Bitmap bmp = oProject.LogoBig.Bitmap;
                return bmp == null ? null : bmp.ToImageSource();
            }
        }

        public virtual void OpenFunctionProgram(Object param)
        {
            oProjectWindow.OpenFunctionProgram();
        }

        public virtual void OpenRoomWindow(Object param)
        {
            oProjectWindow.OpenRoomViewWindow();
        }

        public virtual void OpenStandardRoomWindow(Object param)
        {
            oProjectWindow.OpenStandardRoomWindow();
        }

        public virtual void OpenArticleWindow(Object param)
        {
            oProjectWindow.OpenArticleViewWindow();
        }

        public virtual void OpenSystemsWindow(Object param)
        {
            oProjectWindow.OpenNewMidafenSystems();
        }

        public virtual void OpenTdbWindow(Object param)
        {
            oProjectWindow.OpenMIDAFEN();
        }

        public virtual void OpenReportWindow(Object param)
        {
            oProjectWindow.OpenReportViewWindow();
        }

        public virtual void OpenPurchaseWindow(Object param)
        {
            oProjectWindow.OpenPurchaseWindow();
        }

        public virtual void RunGC(Object param)
        {
            oProjectWindow.PerformGarbageCollection();
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WelcomeWindowCommand
    {
        protected string           cTitle;
        protected DelegateCommand  oCommand;
      
        public WelcomeWindowCommand(string cTitle, DelegateCommand oCommand)
        {
            this.cTitle = "";
            this.cTitle = cTitle;
            this.oCommand = oCommand;
        }

        public virtual string Title
        {
            get
            {
                return cTitle;
            }
        }

        public virtual DelegateCommand Command
        {
            get
            {
                return oCommand;
            }
        }
    }

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WelcomeWindowWfpChildWindow : WpfChildWindow
    {
        /// <summary>
        /// Passes its arguments to the base unchanged and, unlike the other constructor, sets no
        /// caption and strips no styles.
        /// </summary>
        public WelcomeWindowWfpChildWindow(params Vulcan.__Usual[] args) : base(args) { }

        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_THICKFRAME = 0x00040000;
        private const int WS_MINIMIZE = 0x20000000;
        private const int WS_MAXIMIZE = 0x01000000;
        private const int WS_SYSMENU = 0x00080000;
        private const int WS_EX_DLGMODALFRAME = 0x00000001;
        private const int WS_EX_CLIENTEDGE = 0x00000200;
        private const int WS_EX_STATICEDGE = 0x00020000;

        public unsafe WelcomeWindowWfpChildWindow(ProjectWindow oMainWin, System.Windows.Controls.UserControl oUserControl) : base(oMainWin, __Usual.op_Implicit(oUserControl))
        {
            this.lIgnoreRegistry = true;
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_WELCOME_WINDOW");

            // The handle exists once the base constructor has run. Each &= ~ clears one bit and
            // keeps the rest; a style of WS_CAPTION | WS_SYSMENU | X comes out as X.
            void* hWnd = this.Handle();
            int style = VulcanVOWin32APILibrary.Functions.GetWindowLong(hWnd, GWL_STYLE);
            style &= ~WS_CAPTION;
            style &= ~WS_THICKFRAME;
            style &= ~WS_MINIMIZE;
            style &= ~WS_MAXIMIZE;
            style &= ~WS_SYSMENU;
            VulcanVOWin32APILibrary.Functions.SetWindowLong(hWnd, GWL_STYLE, style);

            // Extended styles are cleared the same way, which removes the dialog-frame,
            // client-edge and static-edge borders.
            int exStyle = VulcanVOWin32APILibrary.Functions.GetWindowLong(hWnd, GWL_EXSTYLE);
            exStyle &= ~WS_EX_DLGMODALFRAME;
            exStyle &= ~WS_EX_CLIENTEDGE;
            exStyle &= ~WS_EX_STATICEDGE;
            VulcanVOWin32APILibrary.Functions.SetWindowLong(hWnd, GWL_EXSTYLE, exStyle);
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual Dispatch(params __Usual[] args)
        {
            __Usual oE = ((args != null && args.Length > 0) ? args[0] : __Usual._NIL);

            Vulcan.VO.Event Event = (Vulcan.VO.Event)__Usual.ToObject(oE);

            // An event with Message 274 and wParam 61536 is consumed here and returns NIL without
            // reaching the base handler. Every other event is passed on.
            if ((Event.Message == 274) && (Event.wParam == 61536))
            {
                return __Usual._NIL;
            }
            else
            {
                return base.Dispatch(Event);
            }
        }

        [ClipperCallingConvention(new string[] { "oFocusChangeEvt" })]
        public override __Usual FocusChange(params __Usual[] args)
        {
            __Usual oFocusChangeEvt = ((args != null && args.Length > 0) ? args[0] : __Usual._NIL);

            // When the window gains focus while zoomed, Show(0) is called. The base FocusChange is
            // never invoked, so this method returns NIL on every focus change.
            if ((bool) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvt), "GotFocus"))
            {
                if ((bool) this.IsZoomed())
                {
                    this.Show(0);
                }
            }

            return __Usual._NIL;
        }
    }
}
