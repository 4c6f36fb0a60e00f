/*
 * Toolbar button model holding a caption, a command and an icon key. The image is looked up in the
 * "common" icon set each time LargeIcon is read, and IsEnabled is always true.
 */
using System.Windows.Media;
using Frontend.WPF.Icons;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Commands;

namespace Desktop.Rooms.IntegrityRules
{
    public class SimpleToolbarButtonViewModel : ViewModelBase
    {
        private readonly string icon;

        public SimpleToolbarButtonViewModel(string title, DelegateCommand command, string icon)
        {
            this.Title = title;
            this.Command = command;
            this.icon = icon;
        }

        public string Title { get; }

        public DelegateCommand Command { get; }

        public ImageSource LargeIcon => IconManager.GetImage("common", this.icon, "");

        public bool IsEnabled => true;
    }
}
