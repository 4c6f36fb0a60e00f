/*
 * Drives a dialog that lists checkbox options. Configure copies the title, the callback and the
 * options from a configuration and pre-checks the defaults, and it must run before the dialog is
 * used. OK passes only the checked options to the callback and then closes; Close shuts the dialog
 * without calling the callback.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Desktop.Common.Dialogs.MultiCheckbox
{
    public class MultiCheckboxDialogViewModel : ViewModelBase<MultiCheckboxDialogView>
    {
        public MultiCheckboxDialogViewModel(MultiCheckboxDialogView view) : base(view)
        {
            OkCommand = new DelegateCommand(OnOk);
            CloseCommand = new DelegateCommand(o => OnCancel());
        }

        public string Title { get; private set; }

        public List<MultiCheckboxSelectionViewModel> Options { get; private set; }

        public System.Action<IEnumerable<MultiCheckboxSelectionViewModel>> OnOkCallback { get; private set; }

        public DelegateCommand CloseCommand { get; }

        public DelegateCommand OkCommand { get; }

        public void Configure(MultiCheckboxDialogConfiguration configuration)
        {
            Title = configuration.Title;
            OnOkCallback = configuration.OnOkCallback;

            Options = configuration.Options.ToList();

            // Defaults are matched to options by Id, and ids not among the options are ignored.
            // The loop only sets Checked to true and never clears an option that is already
            // checked.
            if (!configuration.DefaultSelection.IsNullOrEmpty())
            {
                configuration.DefaultSelection.ForEach(selectedOption =>
                {
                    var optionViewModel = Options.FirstOrDefault(o => o.Id == selectedOption.Id);

                    if (optionViewModel != null)
                        optionViewModel.Checked = true;
                });
            }
        }

        private void OnOk()
        {
            // For example, three options with the first and third checked pass a list of those
            // two; with none checked, the callback gets an empty list.
            var selected = Options.Where(vm => vm.Checked).ToList();
            OnOkCallback?.Invoke(selected);
            View.Close();
        }

        private void OnCancel()
        {
            View.Close();
        }
    }
}
