/*
 * Relays mouse input from the XAML to plain events, so a subscriber can react without WPF types:
 * entering raises Hover(true), leaving raises Hover(false).
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// A sub entry of the settings dialog's menu; clicking it selects it.
    /// </summary>
    public partial class SettingsSubMenuEntryView : UserControl, IView
    {
        public SettingsSubMenuEntryView()
        {
            InitializeComponent();
        }

        public event Action Clicked;

        public event Action<bool> Hover;

        /// <summary>
        /// Raised only while a subscriber is attached; with none, a click does nothing here.
        /// </summary>
        private void OnClicked(object sender, MouseButtonEventArgs e) => Clicked?.Invoke();

        private void OnMouseEnter(object sender, MouseEventArgs e) => Hover?.Invoke(true);

        private void OnMouseLeave(object sender, MouseEventArgs e) => Hover?.Invoke(false);
    }
}
