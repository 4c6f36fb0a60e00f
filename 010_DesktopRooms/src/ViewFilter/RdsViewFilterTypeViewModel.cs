/*
 * Checkable menu entry for one view filter. Its header is the filter name plus localized suffixes,
 * and its command hands the filter to the shared manager. It subscribes to the manager's change
 * event in the constructor and sets its check state at once. It unsubscribes in
 * OnUnsubscribeFromEvents.
 */
namespace Desktop.Rooms.ViewFilter
{
    using System.Windows.Input;
    using Desktop.Common.Filter;
    using Domain;
    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.ViewModel;
    using Languages;

    public class RdsViewFilterTypeViewModel : ViewModelBase
    {
        private readonly IRdsViewFilter viewFilterType;
        private readonly Domain.IRoomRdsViewFilterManager viewFilterManager;

        public RdsViewFilterTypeViewModel(IRdsViewFilter viewFilterType, Domain.IRoomRdsViewFilterManager viewFilterManager, IUserPermission permission)
        {
            this.viewFilterType = viewFilterType;
            this.viewFilterManager = viewFilterManager;
            // Example: a default filter named "Basic" that is also a user view, shown to an admin,
            // gets the header "Basic (default) (user view)" in the current language.
            this.Header = this.viewFilterType.Name;

            if (viewFilterType.DefaultView)
            {
                this.Header += " (" + Language.GetLang("LANG_DEFAULT") + ")";
            }

            // The user-view suffix appears only for admins.
            if (viewFilterType.UserView && permission.IsAdmin)
            {
                this.Header += " (" + Language.GetLang("LANG_USER_VIEW") + ")";
            }

            // CanExecute follows Enabled, which is always true.
            this.Command = new DelegateCommand(this.OnSelectViewFilter, obj => this.Enabled);

            this.viewFilterManager.CurrentViewFilterChanged += this.ViewFilterChanged;
            // The first call sets the check mark without waiting for a change event.
            this.ViewFilterChanged();
        }

        public bool Enabled
        {
            get { return true; }
        }

        public bool IsChecked { get; set; }

        public bool IsSeparator
        {
            get
            {
                return false;
            }
        }

        public string Header { get; }

        public ICommand Command { get; }
        
        protected override void OnUnsubscribeFromEvents()
        {
            this.viewFilterManager.CurrentViewFilterChanged -= this.ViewFilterChanged;
        }

        private void ViewFilterChanged()
        {
            var currentViewFilter = this.viewFilterManager.GetCurrentViewFilter();

            // Names are compared because the manager hands out the result of CreateCopy, not its
            // stored instance; a null current filter leaves every entry unchecked.
            this.IsChecked = currentViewFilter != null && currentViewFilter.Name == this.viewFilterType.Name;
            this.Notify(() => this.IsChecked);
        }

        private void OnSelectViewFilter(object param)
        {
            // The manager fires its change event after this, so every entry, this one included,
            // recomputes IsChecked.
            this.viewFilterManager.SelectViewFilter(this.viewFilterType);
        }
    }
}
