/*
 * View model for one context-menu entry or separator, which ContextMenuItemStyleSelector reads to
 * pick a style. The parameterless constructor creates a separator, while the other constructors
 * set the header and command and optionally a command parameter. All settable members are plain
 * auto-properties, so changing them after binding raises no change notification from this class.
 * SubMenuItems stays null until a caller assigns a collection.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Represents a context menu-item of a view model
    /// </summary>
    public class ContextMenuItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new seperator-instance of the <see cref="ContextMenuItemViewModel"/> class
        /// </summary>
        public ContextMenuItemViewModel()
        {
            // Header and Command stay null, and the style selector checks only IsSeparator to
            // choose the separator style.
            IsSeparator = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuItemViewModel"/> class
        /// </summary>
        /// <param name="header">The menu items title</param>
        /// <param name="command">The delegated command</param>
        public ContextMenuItemViewModel(string header, ICommand command)
        {
            // IsSeparator keeps its default of false, so this item gets the general context menu
            // item style.
            this.Header = header;
            this.Command = command;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuItemViewModel"/> class
        /// </summary>
        /// <param name="header">The menu items title</param>
        /// <param name="command">The delegated command</param>
        /// <param name="parameter">The command's parameter</param>
        public ContextMenuItemViewModel(string header, ICommand command, object parameter)
            : this(header, command)
        {
            // Chains to the two-argument constructor first, so header and command are set before
            // the parameter, and IsSeparator stays false.
            this.Parameter = parameter;
        }

        /// <summary>
        /// Gets or sets the command delegated by this context menu item view model
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this context menu item view model is styled in bold
        /// </summary>
        public bool IsBold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this context menu item view model is checked
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets the <see cref="System.Windows.FontWeight"/> by <see cref="IsBold"/> to be used by the xaml style
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                // Recomputed on every read from IsBold, e.g. true gives FontWeights.Bold. Only
                // IsBold is stored, so the two values can never disagree.
                return this.IsBold ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        /// <summary>
        /// Gets or sets the title (text) of the context menu item
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets the delegated command's parameter
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// Gets or sets the sub-items for this menu item
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> SubMenuItems { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item is a visual menu separator
        /// </summary>
        public bool IsSeparator { get; set; }
    }
}
