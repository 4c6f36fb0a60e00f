using System;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{

    /// <summary>
    /// A settings table page: the table, its position buttons, the add/edit/delete buttons. Save, undo and close are the page's own buttons.
    /// </summary>
    public partial class SettingsPageView : UserControl, IView
    {
        public SettingsPageView()
        {
            InitializeComponent();
            saveButton.Content = Languages.Language.GetLang("LANG_SAVE");
            undoButton.Content = Languages.Language.GetLang("LANG_UNDO");
            closeButton.Content = Languages.Language.GetLang("LANG_CLOSE");
        }

        public event Action Save;

        public event Action Undo;

        public event Action Close;

        private void OnSave(object sender, RoutedEventArgs e) => Save?.Invoke();

        private void OnUndo(object sender, RoutedEventArgs e) => Undo?.Invoke();

        private void OnClose(object sender, RoutedEventArgs e) => Close?.Invoke();
    }
}
