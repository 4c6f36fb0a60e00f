/*
 * Code-behind for the add, edit and delete buttons of a settings table. Labels come from the
 * language table, and each click only raises the matching event, which has no effect while no
 * handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{

    /// <summary>
    /// The add, edit and delete buttons below a settings table.
    /// </summary>
    public partial class SettingsControlView : UserControl, IView
    {
        public SettingsControlView()
        {
            // Labels are set after InitializeComponent, because that call creates the named
            // buttons.
            InitializeComponent();
            addButton.Content = Languages.Language.GetLang("LANG_ADD");
            editButton.Content = Languages.Language.GetLang("LANG_EDIT");
            deleteButton.Content = Languages.Language.GetLang("LANG_DELETE");
        }

        public event Action Add;

        public event Action Edit;

        public event Action Delete;

        private void OnAdd(object sender, RoutedEventArgs e) => Add?.Invoke();

        private void OnEdit(object sender, RoutedEventArgs e) => Edit?.Invoke();

        private void OnDelete(object sender, RoutedEventArgs e) => Delete?.Invoke();
    }
}
