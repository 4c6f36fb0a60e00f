/*
 * Shared flow for commands that pick a firm for a product view model. CanExecute requires a
 * non-empty product that both the owner and the user may edit. In multi-selection, the subclass's
 * override checkbox must also be checked. Execute asks for confirmation, loads all firms into a
 * modal selection dialog, announces any firm created there through the scope, and passes the
 * selected firm to the subclass to assign.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using System.Windows;
using Desktop.Common.Firms.Services;
using Desktop.Common.Firms.ViewModels;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Persistence;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Occurrences.Providers
{
    public abstract class ProductGroupSelectFirmCommandBase : CommandBase
    {
        private readonly Mediator scope;
        private readonly Infrastructure.ORM.DbItemBuilder<Firm> firmBuilder;
        private readonly GetMainWindow getMainWindow;
        private readonly ICreateFirmDialogService createDialogService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IDialogHelper dialogHelper;
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Used as the window title of the selection dialog.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// Writes the chosen firm to the field this subclass is responsible for.
        /// </summary>
        protected abstract void ActuallySetValue(Firm value, ProductViewModel target);
        /// <summary>
        /// Reports whether the user opted in to overwriting this field during multi-selection.
        /// </summary>
        protected abstract bool GetIsMultiSelectOverrideButtonClicked(ProductViewModel productViewModel);

        protected ProductGroupSelectFirmCommandBase(Mediator scope,
                                            Infrastructure.ORM.DbItemBuilder<Firm> firmBuilder,
                                            GetMainWindow getMainWindow,
                                            ICreateFirmDialogService createDialogService,
                                            DbItemPersisterBase<Firm> firmPersister,
                                            IDialogHelper dialogHelper,
                                            IUserPermission userPermission)
        {
            this.scope = scope;
            this.firmBuilder = firmBuilder;
            this.getMainWindow = getMainWindow;
            this.createDialogService = createDialogService;
            this.firmPersister = firmPersister;
            this.dialogHelper = dialogHelper;
            this.userPermission = userPermission;
        }

        public override bool CanExecute(object parameter)
        {
            // A null or non-ProductViewModel parameter disables the command.
            var productViewModel = parameter as ProductViewModel;

            if (productViewModel != null)
            {
                if (productViewModel.IsEmpty)
                {
                    return false;
                }
                var ownerHasEditPermission = productViewModel.CanModifyProduct;
                // Both the owner-level flag and the product's user permission must allow writing.
                var userHasEditPermission = productViewModel.Product.ProductUserPermission.HasWritePermission();

                if (productViewModel.IsMultiSelecting)
                {
                    // In multi-selection, an unchecked override checkbox disables the command even
                    // when both permissions allow editing.
                    return GetIsMultiSelectOverrideButtonClicked(productViewModel) && userHasEditPermission && ownerHasEditPermission;
                }

                return userHasEditPermission && ownerHasEditPermission;
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            // A direct cast, so a parameter of any other type throws; CanExecute is what rules
            // such parameters out.
            var productViewModel = (ProductViewModel)parameter;
            // Anything other than OK from the confirmation ends the command with no change.
            if (productViewModel.AskUserForConfirmationIfNecessary() != MessageBoxResult.OK)
            {
                return;
            }

            // The dialog offers every firm the builder returns, with no filtering here.
            var allFirms = firmBuilder.Get();
            var selectFirmDialogViewModel = new SelectFirmViewModel(new SelectFirmView(getMainWindow()), allFirms, createDialogService, firmPersister, userPermission);

            ((Window)selectFirmDialogViewModel.View).Title = Title;

            // The modal call blocks, so DialogResult is read only after the window closes.
            dialogHelper.ShowModal((Window)selectFirmDialogViewModel.View);

            if (!selectFirmDialogViewModel.DialogResult)
            {
                return;
            }
            // A firm created inside the dialog is announced through the scope's add event before
            // the selection is applied.
            if (selectFirmDialogViewModel.NewFirm != null)
            {
                scope.For<Firm>().Add.FireAfter(selectFirmDialogViewModel.NewFirm);
            }

            // The selected firm is assigned even when it is the newly created one.
            ActuallySetValue(selectFirmDialogViewModel.SelectedFirm, productViewModel);
        }
    }
}
