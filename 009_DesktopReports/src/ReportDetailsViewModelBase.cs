using System.Collections.ObjectModel;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Reports
{
    /// <summary>
    /// A report's detail page (PDF parameters, Excel export): its toolbar, its texts and the
    /// command that generates the report, with paging to the next and previous page.
    /// </summary>
    public abstract class ReportDetailsViewModelBase : ViewModelBase
    {
        protected ReportDetailsViewModelBase(Mediator scope)
        {
            Scope = scope;
        }

        public Mediator Scope { get; }

        public abstract ObservableCollection<IToolbarButtonViewModel> ToolbarMenuItems { get; }

        public abstract DelegateCommand GenerateReportCommand { get; }

        public abstract string Name { get; set; }

        public abstract string Description { get; set; }

        public abstract string Status { get; set; }

        public abstract string Icon { get; }

        public abstract ViewModelBase GoNext();

        public abstract ViewModelBase GoBack();

        /// <summary>
        /// Tells the bindings that every property may have changed (an empty property name).
        /// </summary>
        protected void NotifyAll()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
