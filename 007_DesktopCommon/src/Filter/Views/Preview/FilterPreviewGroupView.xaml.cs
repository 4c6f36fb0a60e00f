namespace Desktop.Common.Filter.Views.Preview
{
    using System.Windows;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// The filter view of its view model.
    /// </summary>
    public partial class FilterPreviewGroupView : IView
    {
        public FilterPreviewGroupView()
        {
            InitializeComponent();
        }
    }
}
