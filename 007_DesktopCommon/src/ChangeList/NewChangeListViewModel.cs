/*
 * Backs a dialog that names and creates a new change list. SaveCommand builds a change list from
 * the entered name and hands it to the provider, and the dialog closes with a true result only
 * when creation succeeds. CloseCommand closes without setting a result.
 */
using Domain.Services.ChangeLists;
using Frontend.WPF.ViewModel;
using Telerik.Windows.Controls;

namespace Desktop.Common.ChangeList
{
    public class NewChangeListViewModel : ViewModelBase
    {
        private readonly IChangeListProvider changeListProvider;
        private string changeListName;

        public NewChangeListViewModel(IChangeListProvider changeListProvider)
        {
            this.changeListProvider = changeListProvider;
            this.Title = Languages.Language.GetLang("LANG_NEW") + " " + Languages.Language.GetLang("LANG_CHANGE_LIST");
            CloseCommand = new DelegateCommand(CloseAction);
            SaveCommand = new DelegateCommand(this.Save);
            // The name starts empty rather than null.
            this.ChangeListName = string.Empty;
        }

        public DelegateCommand SaveCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public string Title { get; set; }

        public string ChangeListName
        {
            get { return changeListName; }
            set
            {
                this.changeListName = value;
                OnPropertyChanged("ChangeListName");
            }
        }

        private void CloseAction(object obj)
        {
            this.Close();
        }

        private void Save(object obj)
        {
            var changeList = new Domain.ChangeList() { Name = ChangeListName };
            var created = changeListProvider.CreateChangelist(changeList);

            // When the provider reports failure the dialog stays open, so the user can edit the
            // name and save again.
            if (created)
            {
                this.DialogResult = true;
                this.Close();
            }
        }
    }
}
