/*
 * Builds the start screen for a project: a fixed-order list of three to nine action buttons, each
 * gated on the user's rights, laid out three per row, plus read-through project and user details
 * and a cached project logo. Some buttons switch the project's main view model to a perspective.
 * Others call a parameterless method, looked up by name, on the window object passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Desktop.Common;
using Desktop.Common.Perspective;
using Frontend.WPF.Icons;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Language;
using SYVARO.MainWindow.ViewModels;
using SYVARO.WelcomeWindow.Views;
using Project = Torvoza.Galtenix.Classes.Project;

namespace SYVARO.WelcomeWindow.ViewModels
{
    public class WelcomeWindowViewModel : ViewModelBase<WelcomeWindowView>
    {
        private readonly Project project;
        private readonly object projectWindow;

        private ImageSource logo;

        public WelcomeWindowViewModel(WelcomeWindowView view, Project project, object projectWindow)
            : base(view)
        {
            // Button order here is display order; SetButtons relies on list position to mark row
            // and column edges.
            List<WelcomeWindowButtonContext> models = new List<WelcomeWindowButtonContext>();

            this.project = project;
            this.projectWindow = projectWindow;

            models.Add(new WelcomeWindowButtonContext()
            {
                Text = Language.GetLang("LANG_ROOM_VIEW"),
                Icon = IconManager.GetImage("room", "Room32"),
                HoveredIcon = IconManager.GetImage("room", "Room32Hovered"),
                Action = () => { CallVulcanMethod("OpenRoomViewWindow"); }
            });

            // Shown only when RoomRights is 3 or less; the function program button below uses the
            // same test.
            if (this.project.User.RoomRights <= 3)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_OPEN_STANDARD_ROOM_LIST"),
                    Icon = IconManager.GetImage("room_template", "RoomTemplate32"),
                    HoveredIcon = IconManager.GetImage("room_template", "RoomTemplate32Hovered"),
                    Action = () => { CallVulcanMethod("OpenStandardRoomWindow"); }
                });
            }

            if (this.project.User.EquipmentRights <= 3)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_ARTICLES"),
                    Icon = IconManager.GetImage("article", "Article32"),
                    HoveredIcon = IconManager.GetImage("article", "ArticleHovered32"),
                    Action = () => { Open(PerspectiveTypes.Articles, project); }
                });
            }

            // SystemRights is compared through an int cast, unlike the other rights values.
            if ((int)this.project.User.SystemRights <= 3)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_SYSTEMS"),
                    Icon = IconManager.GetImage("system", "System"),
                    HoveredIcon = IconManager.GetImage("system", "SystemHovered"),
                    Action = () => { Open(PerspectiveTypes.Systems, project); }
                });
            }

            // Room view, documents and reports are added regardless of rights.
            models.Add(new WelcomeWindowButtonContext()
            {
                Text = Language.GetLang("LANG_DOCUMENTS"),
                Icon = IconManager.GetImage("file", "File32"),
                HoveredIcon = IconManager.GetImage("file", "File32Hovered"),
                Action = () => { Open(PerspectiveTypes.Files, project); }
            });

            if (this.project.User.TenderRights <= 3)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_PURCHASE"),
                    Icon = IconManager.GetImage("procurement", "Procurement32"),
                    HoveredIcon = IconManager.GetImage("procurement", "Procurement32Hovered"),
                    Action = () => { CallVulcanMethod("OpenPurchaseWindow"); }
                });
            }

            if (this.project.User.RoomRights <= 3)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_FUNCTION_PROGRAM"),
                    Icon = IconManager.GetImage("common", "FunctionProgram32"),
                    HoveredIcon = IconManager.GetImage("common", "FunctionProgram32Hovered"),
                    Action = () => { CallVulcanMethod("OpenFunctionProgramNoParams"); }
                });
            }

            models.Add(new WelcomeWindowButtonContext()
            {
                Text = Language.GetLang("LANG_REPORTS"),
                Icon = IconManager.GetImage("export_and_report", "ExportAndReport32"),
                HoveredIcon = IconManager.GetImage("export_and_report", "ExportAndReport32Hovered"),
                Action = () => { CallVulcanMethod("OpenReportViewWindow"); }
            });

            // Preferences needs AdmRights to be exactly 1, not a range.
            if (this.project.User.AdmRights == 1)
            {
                models.Add(new WelcomeWindowButtonContext()
                {
                    Text = Language.GetLang("LANG_PREFERENCES"),
                    Icon = IconManager.GetImage("common", "Settings32"),
                    HoveredIcon = IconManager.GetImage("common", "Settings32Hovered"),
                    Action = () => { CallVulcanMethod("OpenMainProjectAdmWindow"); }
                });
            }

            SetButtons(models);
        }

        public IList<WelcomeWindowButtonViewModel> Buttons { get; private set; }

        public ImageSource GaltenixLogo
        {
            get { return IconManager.GetImage("common", "GaltenixApplicationLogoNameNegative32"); }
        }

        public ImageSource Logo
        {
            get
            {
                // Converted once and cached in logo. While the project bitmap is null this returns
                // null, and conversion is tried again on the next read.
                if (project.LogoBig.Bitmap != null && logo == null)
                {
                    IntPtr hBitmap = project.LogoBig.Bitmap.GetHbitmap();
                    logo = Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }

                return logo;
            }
        }

        public String User
        {
            // Names come from project.CurrentUser, while the button rights above are read from
            // project.User.
            get { return project.CurrentUser.FullName; }
        }

        public String UserName
        {
            get { return project.CurrentUser.UserName; }
        }

        public String Database
        {
            get { return project.DatabaseName; }
        }

        public String Server
        {
            get { return project.ServerName; }
        }

        public String ProjectName
        {
            get { return project.Name; }
        }

        public String Owner
        {
            get { return project.Constructor; }
        }

        /// <summary>
        /// Reuses the MidafenViewModel for the project, switches it to the perspective, then shows it
        /// and brings it to front.
        /// </summary>
        private static void Open(PerspectiveTypes perspectiveTypes, Project p)
        {
            MidafenViewModel midafen = MidafenViewModel.GetInstance(p);

            // The perspective is switched before Show, so the window appears already on it.
            midafen.Perspectives.ShowPerspective(perspectiveTypes);
            midafen.View.Show();
            midafen.View.BringToFront();
        }

        private void CallVulcanMethod(string methodName)
        {
            // Finds a public or non-public parameterless instance method by name on the window
            // object's runtime type. If no such method exists, GetMethod returns null and the call
            // throws. Exceptions thrown by the method arrive wrapped in TargetInvocationException.
            this.projectWindow.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(this.projectWindow, new Object[] { });
        }

        private void SetButtons(IList<WelcomeWindowButtonContext> contexts)
        {
            Buttons = new List<WelcomeWindowButtonViewModel>();

            // This is the zero-based index of the last row, not a count. With 8 buttons, (8-1)/3 =
            // 2, so indices 6 and 7 form the last row. With 0 buttons the loop never runs.
            int numberOfRows = (contexts.Count() - 1) / 3;
            for (int i = 0; i < contexts.Count(); i++)
            {
                // Positions 2, 5 and 8 end a row of three.
                contexts[i].IsLastColumn = (i + 1) % 3 == 0;
                contexts[i].IsLastRow = i >= numberOfRows * 3;

                // Each button gets its own new view, and the context's Action is passed as the
                // click handler.
                Buttons.Add(new WelcomeWindowButtonViewModel(new WelcomeWindowButtonView(), contexts[i], contexts[i].Action));
            }

            // Raised after the list is built, so bindings pick up the new Buttons collection.
            Notify(() => Buttons);
        }
    }
}
