using Frontend.WPF.View;
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Common.Files
{
    /// <summary>
    /// Interaction logic for FilePropertiesEditView.xaml.
    /// </summary>
    public partial class FilePropertiesEditView : UserControl, IView
    {
	    /// <summary>
        /// Initializes a new instance of the <see cref="FilePropertiesEditView"/> class.
        /// </summary>
        public FilePropertiesEditView()
        {
            InitializeComponent();
        }
    }
}
