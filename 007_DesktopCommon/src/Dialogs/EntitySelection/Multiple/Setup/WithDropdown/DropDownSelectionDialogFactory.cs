/*
 * Opens a modal single-choice dropdown dialog from a DropDownSelectionDialogConfiguration. Each
 * call gets a new view model from the injected factory, copies the configuration into it, and then
 * shows its view through a newly created dialog helper.
 */
using System.Windows;
using Desktop.Common.Dialogs.DropDownSelection;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class DropDownSelectionDialogFactory<TEntity, TConfig> 
        where TConfig : DropDownSelectionDialogConfiguration<TEntity>
    {
        private readonly IInjectionFactory<DropDownSelectionDialogViewModel<TEntity>> viewModelFactory;
        private readonly IInjectionFactory<IDialogHelper> dialogHelper;

        public DropDownSelectionDialogFactory(
            IInjectionFactory<IDialogHelper> dialogHelper,
            IInjectionFactory<DropDownSelectionDialogViewModel<TEntity>> viewModelFactory)
        {
            this.dialogHelper = dialogHelper;
            this.viewModelFactory = viewModelFactory;
        }

        public void ConfigureAndDisplayDialog(TConfig config)
        {
            var viewModel = viewModelFactory.Create();
            // The final argument is a predicate that returns true for any input.
            viewModel.Configure(config.Title, config.OnOkCallback, config.OptionsLabel, config.Options, config.DefaultSelection, config.DisplayMemberPath, t => true);
            // ShowModal receives the view cast to Window, so a view of another type makes the cast
            // throw before anything is shown.
            dialogHelper.Create().ShowModal((Window)viewModel.View);
        }
    }
}
