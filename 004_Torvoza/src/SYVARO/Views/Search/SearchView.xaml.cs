/*
 * Lets the user switch a tab control between a Tree and a List, and remembers between loads
 * whether the List was chosen. OnLoaded reads a boolean preference and selects the List when it is
 * true, and OnUnloaded writes the current choice back. Pressing F3 also selects the List.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;

namespace SYVARO.Views.Search
{
    /// <summary>
    /// Interaktionslogik für SearchView.xaml
    /// </summary>
    public partial class SearchView : IView
    {
        #region Fields

        /// <summary>
        /// Preference key read on load and written on unload; a missing value counts as false,
        /// which keeps the initial tab.
        /// </summary>
        private const string DefaultSearchConfig =
            "SearchAndNavigateViewSelectSearchFirst";

        #endregion

        #region Constructors

        public SearchView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public methods

        public void ShowListOnly()
        {
            this.Tree.IsEnabled = false;
            this.TabControl.SelectedItem = this.List;
        }

        #endregion

        #region Private methods

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
                this.TabControl.SelectedItem = this.List;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ProjectBase.CurrentInstance.AppData.GetPreferenceBool(
                   DefaultSearchConfig, false))
                this.TabControl.SelectedItem = this.List;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // A disabled Tree means ShowListOnly forced the List, so skipping the save keeps that
            // forced choice from overwriting the user's stored preference.
            if (this.Tree.IsEnabled)
            {
                var preferencePage = this.TabControl.SelectedItem == this.List;
                ProjectBase.CurrentInstance.AppData.SetGlobalRegistryPreferenceValue(
                   DefaultSearchConfig, preferencePage);
            }
        }

        #endregion
    }
}
