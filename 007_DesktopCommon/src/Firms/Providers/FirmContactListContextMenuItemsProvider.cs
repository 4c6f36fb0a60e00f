/*
 * Builds the context menu shown for a selection in the firm contact list. The create-contact
 * command is added with AddAlways and the delete command with Add. Both are constructed fresh on
 * every call from the mediator, the user and the injected dialog service, persister and SQL
 * executer. How Add differs from AddAlways is decided by ContextMenuItemsProvider.
 */
using Desktop.Common.ContextMenus;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;

namespace Desktop.Common.Firms.Providers
{
    public class FirmContactListContextMenuItemsProvider : IFirmContactListContextMenuItemsProvider
    {
        public FirmContactListContextMenuItemsProvider(IPerspectiveModule currentModule,
            Mediator mediator,
            IUser user,
            ICreateFirmContactDialogService contactDialogService,
            DbItemPersisterBase<FirmContact> firmContactPersister,
            ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
            this.currentModule = currentModule;
            this.mediator = mediator;
            this.user = user;
            this.contactDialogService = contactDialogService;
            this.firmContactPersister = firmContactPersister;
        }

        public IList<Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel> GetContextMenuItems(IList<FirmContact> selection)
        {
            // A new ContextMenuItemsProvider is made on each call around the given selection and
            // module, so no menu state is kept between calls.
            var ctxMenu = new ContextMenuItemsProvider(selection, currentModule);
            // The chain adds create before delete, and GetMenuItems ends it by returning the built
            // list.
            return ctxMenu
                .AddAlways(new CreateFirmContactCommand(mediator, contactDialogService, user, firmContactPersister))
                .Add(new DeleteFirmContactCommand(mediator, user, sqlExecuter))
                .GetMenuItems();
        }

        private readonly IPerspectiveModule currentModule;
        private readonly Mediator mediator;
        private readonly IUser user;
        private readonly ICreateFirmContactDialogService contactDialogService;
        private readonly DbItemPersisterBase<FirmContact> firmContactPersister;
        private readonly ISqlExecuter sqlExecuter;
    }
}
