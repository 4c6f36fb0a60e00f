using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The multiple-choice dialog the add-ins' sync options open (a selector view model such as
    /// ResponsibilitySelectorViewModel: Items to tick, select/deselect all, restore, close, cancel).
    /// </summary>
    public partial class MultipleSelectorWindow : Window
    {
        public MultipleSelectorWindow()
        {
            InitializeComponent();
        }
    }
}
