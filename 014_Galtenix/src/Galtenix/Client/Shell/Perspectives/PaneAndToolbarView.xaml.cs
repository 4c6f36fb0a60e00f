/*
 * Code-behind for the pane-and-toolbar view; Close only fires the Closing weak event so that
 * listeners can tear themselves down.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Galtenix.Client.Shell.Perspectives
{
    internal partial class PaneAndToolbarView : UserControl, IPaneAndToolbarView
    {
        public PaneAndToolbarView()
        {
            InitializeComponent();
            Closing = new WeakEvent();
        }

        public WeakEvent Closing { get; set; }

        public void Close()
        {
            Closing.Fire();
        }
    }
}
