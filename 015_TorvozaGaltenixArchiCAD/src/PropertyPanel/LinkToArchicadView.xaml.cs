/*
 * Code-behind for the link-to-ArchiCAD view. The explicit IView members forward to the control's
 * own DataContext and Dispatcher, so code holding an IView can set the data context but cannot
 * read it.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel
{
    /// <summary>
    ///     Interaction logic for LinkToArchicadView.xaml
    /// </summary>
    public partial class LinkToArchicadView : UserControl, ILinkToArchicadView {
        public LinkToArchicadView() {
            InitializeComponent();
        }

        object IView.DataContext { set => DataContext = value; }
        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
