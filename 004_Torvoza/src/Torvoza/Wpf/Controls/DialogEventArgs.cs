/*
 * Event data that carries a dialog's result and the brush chosen in it.
 */
using System;
using System.Windows.Media;

namespace Torvoza.Wpf.Controls
{
    public class DialogEventArgs : EventArgs
    {
        public DialogResult DialogResult { get; set; }
        public SolidColorBrush SelectedBrush { get; set; }
    }
}
