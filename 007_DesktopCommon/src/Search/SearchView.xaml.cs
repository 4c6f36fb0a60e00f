/*
 * Shows a search dialog's tree and list as tabs and keeps, per user, whether the list tab was
 * open: OnUnloaded stores it and OnLoaded restores it. Both skip the preference while the tree is
 * disabled, so ShowListOnly neither reads nor overwrites it. F3 jumps to the list tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Preferences;

namespace Desktop.Common.Search
{
    /// <summary>
    /// The tree and the list of a search dialog as two tabs; the tab last used is kept as the
    /// user's preference.
    /// </summary>
    public partial class SearchView : UserControl, IView
    {
        /// <summary>
        /// Preference key; its stored value is true when the list tab was selected at unload.
        /// </summary>
        private const string DefaultSearchConfig = "SearchAndNavigateViewSelectSearchFirst";

        private readonly IUserPreferenceService preferenceService;

        public SearchView(IUserPreferenceService preferenceService)
        {
            this.preferenceService = preferenceService;
            this.InitializeComponent();
        }

        public void ShowListOnly()
        {
            this.Tree.IsEnabled = false;
            this.TabControl.SelectedItem = this.List;
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher => Dispatcher;

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
                this.TabControl.SelectedItem = this.List;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only a stored value equal to true selects the list; otherwise the tab from the
            // markup stays selected.
            if (this.Tree.IsEnabled && true.Equals(preferenceService.GetUserPreference(DefaultSearchConfig, false)))
                this.TabControl.SelectedItem = this.List;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.Tree.IsEnabled)
                preferenceService.SetUserPreferenceValue(DefaultSearchConfig, this.TabControl.SelectedItem == this.List);
        }
    }
}
