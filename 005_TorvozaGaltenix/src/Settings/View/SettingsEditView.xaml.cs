using System;
using System.ComponentModel;
using System.Windows;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// The dialog that edits one settings row: one widget per column, OK, undo and cancel. It
    /// closes only through the view model (OK or a confirmed cancel); the window's own close
    /// button counts as cancel.
    /// </summary>
    public partial class SettingsEditView : Window, IEditView
    {
        private bool closing;

        public SettingsEditView()
        {
            InitializeComponent();
            okButton.Content = Languages.Language.GetLang("LANG_OK");
            undoButton.Content = Languages.Language.GetLang("LANG_UNDO");
            cancelButton.Content = Languages.Language.GetLang("LANG_CANCEL");
            ContentRendered += (s, e) => Displayed?.Invoke();
        }

        public event Action Ok;
        public event Action Cancel;
        public event Action Undo;
        public event Action Displayed;

        public new void Close()
        {
            closing = true;
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!closing)
            {
                e.Cancel = true;
                // Raised after this close ends: the view model may close the window itself.
                Dispatcher.BeginInvoke(new Action(() => Cancel?.Invoke()));
            }

            base.OnClosing(e);
        }

        private void OnOk(object sender, RoutedEventArgs e) => Ok?.Invoke();

        private void OnUndo(object sender, RoutedEventArgs e) => Undo?.Invoke();

        private void OnCancel(object sender, RoutedEventArgs e) => Cancel?.Invoke();
    }
}
