/*
 * Exposes the project's and the current user's details to the home page, along with the project
 * image and a widget. The user-data section can be hidden by a user preference.
 */
using System.Windows;
using Domain;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using IProject = Domain.IProject;
using IUser = Domain.IUser;

namespace Galtenix.Client.Shell.Home
{
    internal class HomeViewModel : ViewModelBase
    {
        private readonly IProject project;
        private readonly IProjectImages projectImages;
        private readonly IWidgetProvider widget;

        public HomeViewModel(IProject project, IProjectImages projectImages, IUser user, IUserPreferenceService userPreferenceService, IWidgetProvider widgetProvider)
        {
            this.project = project;
            this.projectImages = projectImages;
            User = user;
            // Shown unless the preference "hide-user-data-homepage" is true. A missing preference
            // counts as false, so the section is shown. UserListViewModel reads the same key.
            ShowUserData = !userPreferenceService.GetPreferenceBool("hide-user-data-homepage", false);
            widget = widgetProvider;
        }

        public System.Windows.Media.ImageSource ProjectImage => this.projectImages.ProjectImage;

        public IUser User { get; }

        public bool ShowUserData { get; }

        public string UserName => User.UserName;
        public string Database => project.DatabaseName;
        public string Server => project.ServerName;
        public string ProjectName => project.Name;
        public string Constructor => project.Constructor;

        /// <summary>
        /// Calls the provider on every read, so each binding read may get a different object.
        /// </summary>
        public System.Windows.DependencyObject Widget => widget.Get();
    }
}
