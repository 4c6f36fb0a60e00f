/*
 * Code-behind for a report folder tree that exposes the chosen folder as the bindable
 * SelectedReportLevel dependency property. The TreeView's selection-changed handler copies the new
 * item into that property only when it is a ReportTreeItemViewModel. Selecting an item of any
 * other type leaves the previous value in place.
 */
using System.Windows.Controls;
using Desktop.Reports.ReportViewModels;
using Frontend.WPF.Framework.Values;

namespace Desktop.Reports.Dialogs.Edit
{
    public partial class ProjectLevelTreeView
    {
        /// <summary>
        /// The property is registered through a typed wrapper from an expression that names the
        /// SelectedReportLevel property.
        /// </summary>
        public static readonly DependencyProperty<ProjectLevelTreeView, ReportTreeItemViewModel>
            SelectedReportLevelProperty = DependencyProperty<ProjectLevelTreeView, ReportTreeItemViewModel>.Register(b => b.SelectedReportLevel);

        public ProjectLevelTreeView()
        {
            InitializeComponent();
        }

        public ReportTreeItemViewModel SelectedReportLevel
        {
            get { return SelectedReportLevelProperty.GetValue(this); }
            set { SelectedReportLevelProperty.SetValue(this, value); }
        }

        private void TreeView_OnSelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // If the new item is not a ReportTreeItemViewModel, including a null selection, the
            // bound value is left as it was.
            if (e.NewValue is ReportTreeItemViewModel folderTreeItemViewModel)
            {
                SelectedReportLevel = folderTreeItemViewModel;
            }
        }
    }
}
