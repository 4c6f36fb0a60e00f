using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.PropertyChanged;

namespace Frontend.Controls.WPF.ContextMenu
{
    /// <summary>
    /// An item in a context menu.
    /// </summary>
    public class ContextMenuItemViewModel : PropertyChangedImpl
    {
        private bool isChecked;
        /// <summary>
        /// Items start enabled and unchecked. SubMenuItems stays null until it is assigned.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// The parameterless constructor always produces a separator, with no header or command;
        /// the Separator property uses it.
        /// </summary>
        public ContextMenuItemViewModel()
        {
            IsSeparator = true;
        }

        /// <summary>
        /// Leaves IsSeparator false, so this and the three-argument constructor always build a
        /// normal entry.
        /// </summary>
        public ContextMenuItemViewModel(string header, ICommand command)
        {
            Header = header;
            Command = command;
        }

        public ContextMenuItemViewModel(string header, ICommand command, object parameter)
            : this(header, command)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// Returns a new instance on every read, so no separator object is shared between menus or
        /// collections.
        /// </summary>
        public static ContextMenuItemViewModel Separator
        {
            get { return new ContextMenuItemViewModel(); }
        }

        /// <summary>
        /// Gets or sets the uri of the icon.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the uri of the icon's overlay.
        /// </summary>
        public string Overlay { get; set; }

        /// <summary>
        /// Gets or sets the command to execute when the context menu item is clicked.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Gets the font weight for the context menu item.
        /// </summary>
        public FontWeight FontWeight
        {
            // Derived from IsBold on every read: true gives Bold, false gives Normal.
            get { return IsBold ? FontWeights.Bold : FontWeights.Normal; }
        }

        /// <summary>
        /// Gets or sets the header of the context menu item.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets the tool tip for the context menu item.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the input gesture text.
        /// </summary>
        public string InputGestureText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the context menu item should show bold text.
        /// </summary>
        public bool IsBold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the context menu item is checked.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Notify is raised on every set, even when the value is unchanged. The name passed
                // must match the property name for bindings to refresh.
                isChecked = value;
                Notify("IsChecked");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the context menu item is a separator.
        /// </summary>
        public bool IsSeparator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the context menu item is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Notify("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the parameter for the context menu item's command.
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// Gets or sets the sub menu items of the context menu item.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> SubMenuItems { get; set; }
    }
}
