using System.Collections;
using System.Windows;

namespace Desktop.Common.ReportsCommon.View
{
    /// <summary>
    /// The report folder picker of the report dialogs (009 EditReportView): the report levels as a
    /// tree (each level's Children, shown by Name); the level picked in it is SelectedFolder.
    /// </summary>
    public partial class CompleteDimensionSelector
    {
        public static readonly DependencyProperty ReportLevelsProperty =
            DependencyProperty.Register(nameof(ReportLevels), typeof(IEnumerable), typeof(CompleteDimensionSelector),
                new PropertyMetadata(null, (d, e) => ((CompleteDimensionSelector)d).Levels.ItemsSource = (IEnumerable)e.NewValue));

        public static readonly DependencyProperty SelectedFolderProperty =
            DependencyProperty.Register(nameof(SelectedFolder), typeof(object), typeof(CompleteDimensionSelector),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public CompleteDimensionSelector()
        {
            InitializeComponent();
        }

        public IEnumerable ReportLevels
        {
            get { return (IEnumerable)GetValue(ReportLevelsProperty); }
            set { SetValue(ReportLevelsProperty, value); }
        }

        public object SelectedFolder
        {
            get { return GetValue(SelectedFolderProperty); }
            set { SetValue(SelectedFolderProperty, value); }
        }

        private void OnSelectedLevelChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Nothing is chosen while the tree clears.
            if (e.NewValue != null)
            {
                SelectedFolder = e.NewValue;
            }
        }
    }
}
