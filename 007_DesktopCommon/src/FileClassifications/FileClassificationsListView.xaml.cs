/*
 * Code-behind for the classification list control: it turns the control's mouse double-click into
 * the DoubleClick weak event, which FileClassificationsListViewModel subscribes to, and handles
 * nothing else.
 */
namespace Desktop.Common.FileClassifications
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// Interaction logic for FileClassificationsListView.xaml
    /// </summary>
    public partial class FileClassificationsListView : UserControl, IView
    {
        public WeakEvent DoubleClick { get; set; } = new();

        public FileClassificationsListView()
        {
            this.InitializeComponent();
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.DoubleClick.Fire();
        }
    }
}
