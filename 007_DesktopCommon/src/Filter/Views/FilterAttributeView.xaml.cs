namespace Desktop.Common.Filter.Views
{
    using System.Windows;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// The filter view of its view model.
    /// </summary>
    public partial class FilterAttributeView : IView
    {
        public FilterAttributeView()
        {
            InitializeComponent();
        }
    }
}
