/*
 * Backs a dialog where the user picks one option from a dropdown. A caller calls Configure once
 * with the texts, the options, the default pick and two callbacks, and the view binds to the
 * properties it sets. Each time SelectedOption is set, by the view or by Configure, OK's enabled
 * state is checked again. OK passes the picked option to the callback and then closes the view;
 * Close only closes it.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs.DropDownSelection
{
    /// <summary>
    /// Lets the user pick one of a list of options; OK hands the picked option to the callback
    /// when canOk accepts it.
    /// </summary>
    public class DropDownSelectionDialogViewModel<TEntity> : ViewModelBase<DropDownSelectionDialogView>
    {
        private Action<TEntity> okCallback;
        /// <summary>
        /// Accepts every option by default, so OK works even before Configure runs; Configure
        /// restores this default when it is given a null callback.
        /// </summary>
        private Func<TEntity, bool> canOkCallback = option => true;
        private TEntity selectedOption;

        public DropDownSelectionDialogViewModel()
            : base(new DropDownSelectionDialogView())
        {
            // OK stays disabled while the pick is null, so a null selection never reaches canOk or
            // the OK callback.
            OkCommand = new DelegateCommand(o => OnOk(), o => selectedOption != null && canOkCallback(selectedOption));
            CloseCommand = new DelegateCommand(o => View.Close());
        }

        public string Title { get; private set; }

        public string OptionsLabel { get; private set; }

        public IList<TEntity> Options { get; private set; }

        public string DisplayMemberPath { get; private set; }

        public TEntity SelectedOption
        {
            get => selectedOption;
            set
            {
                selectedOption = value;
                Notify(nameof(SelectedOption));
                // Without this the button would keep the enabled state it had for the previous
                // pick.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand OkCommand { get; }

        public DelegateCommand CloseCommand { get; }

        public void Configure(string title, Action<TEntity> callbackOnOk, string optionsLabel, IList<TEntity> options,
                              TEntity defaultSelection, string displayMemberPath, Func<TEntity, bool> canCallbackOnOk)
        {
            okCallback = callbackOnOk;
            // A null canOk means OK accepts any non-null pick.
            canOkCallback = canCallbackOnOk ?? (option => true);
            Title = title;
            OptionsLabel = optionsLabel;
            Options = options;
            DisplayMemberPath = displayMemberPath;
            Notify(nameof(Title));
            Notify(nameof(OptionsLabel));
            Notify(nameof(Options));
            Notify(nameof(DisplayMemberPath));
            // Set through the property, and last, so OK's state is checked against the new canOk
            // callback and the new options.
            SelectedOption = defaultSelection;
        }

        private void OnOk()
        {
            // The callback runs before the window closes; with no callback, OK just closes the
            // window.
            okCallback?.Invoke(selectedOption);
            View.Close();
        }
    }
}
