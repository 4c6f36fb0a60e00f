using System;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// A top entry of the settings dialog's menu; its sub entries show below it while it is selected.
    /// </summary>
    public partial class SettingsMenuEntryView : UserControl, IView
    {
        public SettingsMenuEntryView()
        {
            InitializeComponent();
        }

        public event Action Clicked;

        public event Action<bool> Hover;

        private void OnClicked(object sender, MouseButtonEventArgs e) => Clicked?.Invoke();

        private void OnMouseEnter(object sender, MouseEventArgs e) => Hover?.Invoke(true);

        private void OnMouseLeave(object sender, MouseEventArgs e) => Hover?.Invoke(false);
    }
}
