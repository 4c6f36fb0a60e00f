/*
 * Code-behind for the move up and move down buttons: labels come from the language table, and each
 * click raises Up or Down for the owner, with no effect while no handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{

    /// <summary>
    /// Moves the selected row of an ordered settings table up or down.
    /// </summary>
    public partial class SettingsTablePositionView : UserControl, IView
    {
        public SettingsTablePositionView()
        {
            // InitializeComponent must run first, since it creates the buttons.
            InitializeComponent();
            upButton.Content = Languages.Language.GetLang("LANG_MOVE_UP");
            downButton.Content = Languages.Language.GetLang("LANG_MOVE_DOWN");
        }

        public event Action Up;

        public event Action Down;

        private void OnUp(object sender, RoutedEventArgs e) => Up?.Invoke();

        private void OnDown(object sender, RoutedEventArgs e) => Down?.Invoke();
    }
}
