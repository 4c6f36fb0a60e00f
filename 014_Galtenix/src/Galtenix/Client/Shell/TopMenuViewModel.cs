/*
 * Shows the top menu only while the current module is a perspective module and collapses it for
 * any other module, checked at each module change. Visibility starts as the enum's default Visible
 * until the first change arrives, and notifies only when the value really changes.
 */
using System.Windows;
using Desktop.Common.MainViews;
using Galtenix.Client.Toolbar;
using Frontend.WPF.PropertyChanged;

namespace Galtenix.Client.Shell
{
    internal class TopMenuViewModel : PropertyChangedImpl
    {
        private Visibility visibility;
        private ToolbarViewModel toolbar;

        public TopMenuViewModel(IModuleManager moduleManager)
        {
            moduleManager.ModuleChanged += this.MainViewChanged;
        }

        public ToolbarViewModel Toolbar
        {
            get { return this.toolbar; }
            private set
            {
                this.toolbar = value;
                this.Notify(nameof(this.Toolbar));
            }
        }

        public Visibility Visibility
        {
            get { return this.visibility; }
            set
            {
                if (this.visibility == value)
                {
                    return;
                }
                this.visibility = value;
                this.Notify(nameof(this.Visibility));
            }
        }

        private void MainViewChanged(ModuleChangedEventArgs e)
        {
            // A null NewModule fails the type test too, so it also collapses the menu.
            if (!(e.NewModule is IPerspectiveModule))
            {
                this.Visibility = Visibility.Collapsed;
                return;
            }

            this.Visibility = Visibility.Visible;
        }
    }
}
