/*
 * Holds the search text for the reports screen and turns user commands into messenger events.
 * SearchCommand publishes the current text, and ClearSearchCommand empties the text and publishes
 * a clear event. It also listens for a reset event that blanks the text without publishing
 * anything. The subscription is made in the constructor and removed by Close.
 */
using System.Runtime.CompilerServices;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Desktop.Reports.Events;

namespace Desktop.Reports
{
    public class ReportSelectionViewModel : PropertyChangedImpl
    {
        private readonly IMessenger messenger;
        private string searchValue;

        public ReportSelectionViewModel(IMessenger messenger)
        {
            this.messenger = messenger;

            SearchCommand = new DelegateCommand(Search);
            ClearSearchCommand = new DelegateCommand(ClearSearch);
            
            SubscribeToEvents();
        }

        public string SearchValue
        {
            get => searchValue;
            set
            {
                searchValue = value;
                // Raises change notification so the bound search box updates, including when the
                // text is reset from the messenger event.
                Notify();
            }
        }

        public DelegateCommand SearchCommand { get; }

        public DelegateCommand ClearSearchCommand { get; }

        public void Close()
        {
            UnsubscribeFromEvents();
        }

        private void Search()
        {
            messenger.Publish(new SearchEvent(SearchValue));
        }

        private void ClearSearch()
        {
            // Only assigns when there is text, which avoids a needless notification. The clear
            // event is published either way.
            if(!string.IsNullOrEmpty(SearchValue))
                SearchValue = string.Empty;

            messenger.Publish(new ClearSearchEvent());
        }
        
        private void SubscribeToEvents()
        {
            messenger.SubscribeTo<ResetSearchValueEvent>(e => OnResetSearchValueEvent());
        }

        private void UnsubscribeFromEvents()
        {
            messenger.UnsubscribeFrom<ResetSearchValueEvent>(this);
        }
        
        private void OnResetSearchValueEvent()
        {
            SearchValue = string.Empty;
        }
    }
}
