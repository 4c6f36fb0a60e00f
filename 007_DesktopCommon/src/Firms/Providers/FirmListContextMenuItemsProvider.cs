/*
 * Builds the context menu for a selection in the firm list. The create-firm command is added with
 * AddAlways, the delete and copy commands with Add, and the resulting menu items are returned.
 * Each call constructs new command instances from the stored scope, user, persister, dialog
 * service, builder, SQL executer and copy service. Each menu therefore gets its own command
 * objects, including a CopyFirmCommand that subscribes to selection and item changes in its
 * constructor.
 */
using Desktop.Common.ContextMenus;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;

namespace Desktop.Common.Firms.Providers
{
    public class FirmListContextMenuItemsProvider : IFirmListContextMenuItemsProvider
    {
        public FirmListContextMenuItemsProvider(
            IUser user,
            DbItemPersisterBase<Firm> firmPersister,
            IPerspectiveModule module,
            Mediator scope,
            ICreateFirmDialogService firmDialogService, ICopyFirmService copyFirmService,
            DbItemBuilder<Firm> firmBuilder, ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
            this.user = user;
            this.firmPersister = firmPersister;
            this.module = module;
            this.scope = scope;
            this.firmDialogService = firmDialogService;
            this.firmBuilder = firmBuilder;
            this.copyFirmService = copyFirmService;
        }

        public IList<ContextMenuItemViewModel> GetContextMenuItems(IList<Firm> selection)
        {
            // Commands are chained in the order create, delete, copy. The IUser is handed to
            // CopyFirmCommand as its IUserPermission, so its FirmRights decide whether copying is
            // enabled.
            return new ContextMenuItemsProvider(selection, this.module)
                .AddAlways(new CreateFirmCommand(this.scope, this.firmDialogService, user, firmPersister))
                .Add(new DeleteFirmCommand(scope, user, firmBuilder, sqlExecuter))
                .Add(new CopyFirmCommand(scope, user, copyFirmService))
                .GetMenuItems();
        }

        private readonly IUser user;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IPerspectiveModule module;
        private readonly Mediator scope;
        private readonly ICreateFirmDialogService firmDialogService;
        private readonly DbItemBuilder<Firm> firmBuilder;
        private readonly ISqlExecuter sqlExecuter;
        private readonly ICopyFirmService copyFirmService;
    }
}
