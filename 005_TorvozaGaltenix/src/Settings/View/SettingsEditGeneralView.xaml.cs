using System;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// The general settings' editor, shown inside the general page rather than as a dialog: one
    /// widget per setting, save, undo and close. Saving keeps it open; Close asks the page to close.
    /// </summary>
    public partial class SettingsEditGeneralView : UserControl, IEditView
    {
        public SettingsEditGeneralView()
        {
            InitializeComponent();
            saveButton.Content = Languages.Language.GetLang("LANG_SAVE");
            undoButton.Content = Languages.Language.GetLang("LANG_UNDO");
            closeButton.Content = Languages.Language.GetLang("LANG_CLOSE");
            Loaded += (s, e) => Displayed?.Invoke();
        }

        public event Action Ok;
        public event Action Cancel;
        public event Action Undo;
        public event Action Displayed;

        public event Action Close;

        /// <summary>
        /// The editor stays on its page after a save.
        /// </summary>
        void IEditView.Close()
        {
        }

        private void OnSave(object sender, RoutedEventArgs e) => Ok?.Invoke();

        private void OnUndo(object sender, RoutedEventArgs e) => Undo?.Invoke();

        private void OnClose(object sender, RoutedEventArgs e) => Close?.Invoke();
    }
}
