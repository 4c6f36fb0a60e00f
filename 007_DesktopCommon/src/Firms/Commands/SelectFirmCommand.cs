/*
 * Base for commands that let a user pick a firm in a modal dialog and return it to the GUI button
 * that triggered them. Subclasses supply the dialog title and their own enabling and permission
 * rules. ExecuteCore loads every firm and shows SelectFirmViewModel over the main window. When the
 * user accepts, it reports any firm created inside the dialog to the scope and then passes the
 * selected firm to the button.
 */
using Desktop.Common.Commands;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Common.Firms.Services;
using Desktop.Common.Firms.ViewModels;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.Firms.Commands
{
    public abstract class SelectFirmCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly DbItemBuilder<Firm> firmBuilder;
        private readonly ICreateFirmDialogService createDialogService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IUserPermission userPermission;

        public abstract string DialogTitle { get; }

        protected SelectFirmCommand(Mediator scope, GetMainWindow getMainWindow, DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService createDialogService, DbItemPersisterBase<Firm> firmPersister, IUserPermission userPermission)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.firmBuilder = firmBuilder;
            this.createDialogService = createDialogService;
            this.firmPersister = firmPersister;
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            // GetType() is compared exactly, so a parameter whose type derives from
            // GuiElementButton is ignored, just like null.
            if (parameter == null || parameter.GetType() != typeof(GuiElementButton))
            {
                return;
            }

            // All firms are loaded again on each execution and handed to the dialog.
            var firms = this.firmBuilder.Get();

            var dialog = new SelectFirmViewModel(new SelectFirmView(this.getMainWindow.Invoke()), firms, this.createDialogService, this.firmPersister, this.userPermission);
            dialog.View.Title = this.DialogTitle;
            dialog.View.ShowDialog();

            if (dialog.DialogResult == false)
            {
                return;
            }

            if (dialog.NewFirm != null)
            {
                // FireAfter announces the firm created inside the dialog to the scope's Firm
                // listeners before the result is returned.
                Scope.For<Firm>().Add.FireAfter(dialog.NewFirm);
            }

            ((GuiElementButton)parameter).SetCommandResult(dialog.SelectedFirm);
        }
    }
}
