using System.Collections.ObjectModel;
using Domain.Services.ChangeLists;
using Frontend.WPF.ViewModel;
using Telerik.Windows.Controls;

namespace Desktop.Common.ChangeList
{
    /// <summary>
    /// The dialog that starts logging changes to a chosen change list (ChangeListView). With
    /// SessionWide the logging runs until it is stopped; otherwise the caller stops it after its
    /// one action.
    /// </summary>
    public class ChangeListViewModel : ViewModelBase
    {
        private readonly IChangeListService changeListService;
        private Domain.ChangeList selectedChangeList;
        private string logNote;

        public ChangeListViewModel(IChangeListProvider changeListProvider, IChangeListService changeListService)
        {
            this.changeListService = changeListService;
            Title = Languages.Language.GetLang("LANG_CHANGE_LIST");
            ChangeLists = new ObservableCollection<Domain.ChangeList>(changeListProvider.GetChangeLists());
            SessionWide = true;
            LogNote = string.Empty;
            StartCommand = new DelegateCommand(Start, o => SelectedChangeList != null);
            CloseCommand = new DelegateCommand(o => Close());
        }

        public string Title { get; }

        public ObservableCollection<Domain.ChangeList> ChangeLists { get; }

        public Domain.ChangeList SelectedChangeList
        {
            get { return selectedChangeList; }
            set
            {
                selectedChangeList = value;
                OnPropertyChanged(nameof(SelectedChangeList));
            }
        }

        public string LogNote
        {
            get { return logNote; }
            set
            {
                logNote = value;
                OnPropertyChanged(nameof(LogNote));
            }
        }

        /// <summary>
        /// True: logging goes on after this dialog's action (until stopped); false: only for it.
        /// </summary>
        public bool SessionWide { get; set; }

        public DelegateCommand StartCommand { get; }

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// The dialog closes only when logging started, so a failure can be retried.
        /// </summary>
        private void Start(object parameter)
        {
            if (changeListService.Start(SelectedChangeList, LogNote, ChangeListState.Instance))
            {
                DialogResult = true;
                Close();
            }
        }
    }
}
