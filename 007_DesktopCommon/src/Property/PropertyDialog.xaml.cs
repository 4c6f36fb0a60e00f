/*
 * An ownerless dialog window with SaveSize turned off; once it has loaded, it moves keyboard focus
 * to the next focusable element, so focus starts on a control inside it.
 */
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Property
{
    /// <summary>
    /// Interaction logic for PropertyDialog.xaml
    /// </summary>
    public partial class PropertyDialog : DialogWindow
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PropertyDialog()
            :base(OwnerType.None)
        {
            InitializeComponent();

            Loaded += delegate { this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };

            SaveSize = false;
        }
    }
}
