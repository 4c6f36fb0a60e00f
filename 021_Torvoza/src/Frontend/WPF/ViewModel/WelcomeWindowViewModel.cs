/*
 * Builds the welcome window's list of buttons and the project data the window binds to. The
 * constructor fills Commands once, in a fixed order: room view, then standard room list and
 * function program, purchase, the short-named database entry and reports, with the middle entries
 * depending on the user's rights. Each command calls a handler that forwards to the matching
 * method on the ProjectWindow passed in, so that window has to exist before the view model is
 * built. ProjectImage turns the project's large logo into a WPF image each time it is read.
 */
using System.Collections;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Media;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Images;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;

namespace Frontend.WPF.ViewModel
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class WelcomeWindowViewModel : ViewModelBase
    {
        protected Project oProject;
        protected System.Collections.ArrayList oCommands;
        protected ProjectWindow oProjectWindow;

        public WelcomeWindowViewModel(Project oProject, ProjectWindow oProjectWindow)
        {
            this.oProject = oProject;
            oCommands = new System.Collections.ArrayList();
            this.oProjectWindow = oProjectWindow;
            // The room view entry is added for every user and is always first in the list.
            oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_ROOM_VIEW"), new DelegateCommand(OpenRoomWindow)));

            // The rights value is compared as an integer, and lower values unlock more: 0 to 3
            // shows the next two buttons, while 4 or more hides them. The same limit of 3 is used
            // for the tender and database rights below.
            if ((int)oProject.User.RoomRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_OPEN_STANDARD_ROOM_LIST"), new DelegateCommand(this.OpenStandardRoomWindow)));
                oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_FUNCTION_PROGRAM"), new DelegateCommand(this.OpenFunctionProgram)));
            }

            if ((int)oProject.User.TenderRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_PURCHASE"), new DelegateCommand(OpenPurchaseWindow)));
            }

            if ((int)oProject.User.TdbRights <= 3)
            {
                oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_MIDAFEN_SHORT"), new DelegateCommand(OpenTdbWindow)));
            }

            // Reports are added last for every user, so the list holds at least two and at most
            // six entries.
            oCommands.Add(new WelcomeWindowCommand(Languages.Language.GetLang("LANG_REPORTS"), new DelegateCommand(OpenReportWindow)));
        }

        public virtual void OpenDrawingWindow(object param)
        {
            
        }

        #region ViewModel properties

        /// <summary>
        /// The same list object built in the constructor is returned on every read, so later
        /// changes to the user's rights have no effect until a new view model is created.
        /// </summary>
        public virtual ArrayList Commands
        {
            get {
                ArrayList result = this.oCommands;
                return result;
            }

        }

        public virtual Project Project
        {
            get {
                Project result = this.oProject;
                return result;
            }
        }

        /// <summary>
        /// LogoBig is cast to DBItemPicture, so any other type throws here. A missing bitmap gives
        /// a null image rather than an error, and a present one is converted again on every read.
        /// </summary>
        public virtual ImageSource ProjectImage {
            get {
                ImageSource result;
                System.Drawing.Bitmap oBitmap = ((DBItemPicture)oProject.LogoBig).Bitmap;
                if (oBitmap == null)
                {
                    result = null;
                }
                else {
                    result = oBitmap.BitmapToImageSource();
                }
                return result;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The command parameter is ignored by this and the other handlers, because the button
        /// alone decides which ProjectWindow method runs.
        /// </summary>
        public virtual void OpenFunctionProgram(object param)
        {
            oProjectWindow.OpenFunctionProgram();
        }

        public virtual void OpenRoomWindow(object param)
        {
            oProjectWindow.OpenRoomViewWindow();
        }

        public virtual void OpenStandardRoomWindow(object param)
        {
            oProjectWindow.OpenStandardRoomWindow();
        }

        public virtual void OpenTdbWindow(object param)
        {
            oProjectWindow.OpenMIDAFEN();
        }

        public virtual void OpenReportWindow(object param)
        {
            oProjectWindow.OpenReportViewWindow();
        }

        public virtual void OpenPurchaseWindow(object param)
        {
            oProjectWindow.OpenPurchaseWindow();
        }

		public virtual void RunGC(object param)
		{
            oProjectWindow.PerformGarbageCollection();
        }
        #endregion
    }
}
