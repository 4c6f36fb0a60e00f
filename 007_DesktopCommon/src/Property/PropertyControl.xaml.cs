using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Property
{
    /// <summary>
    /// The view of a PropertyControlViewModel: the items' header and buttons, their properties
    /// (drawn by PropertyView) and the save and undo buttons.
    /// </summary>
    public partial class PropertyControl : IView
    {
        public PropertyControl()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher => Dispatcher;

        /// <summary>Moves the keyboard focus to the first field.</summary>
        public void SetFocus()
        {
            PropertyView.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
    }
}
