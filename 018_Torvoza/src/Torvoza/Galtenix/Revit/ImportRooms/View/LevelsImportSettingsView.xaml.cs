/*
 * Code-behind for a user control that also implements IView. Code that holds only the IView
 * interface can assign the control's data context and reach the dispatcher that owns its UI
 * thread.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.View
{
    using System.Windows;
    using System.Windows.Controls;
    using Frontend.WPF.View;
    using Frontend.WPF.ViewModel;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for LevelsImportSettingsView.xaml
    /// </summary>
    public partial class LevelsImportSettingsView : UserControl, IView
    {
        public LevelsImportSettingsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This explicit member can only be written; reads use the ordinary FrameworkElement
        /// DataContext property.
        /// </summary>
        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }
    }
}
