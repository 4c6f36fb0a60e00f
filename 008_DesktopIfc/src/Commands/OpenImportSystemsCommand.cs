/*
 * Command that opens the import dialog through its wrapper, enabled only while an external data
 * source is connected.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Rooms.Ifc;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class OpenImportSystemsCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IMidafenImportViewModelWrapper dialogWrapper;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        public OpenImportSystemsCommand(Mediator mediator, IUserPermission userPermission, IMidafenImportViewModelWrapper dialogWrapper, IExternalDataSourceRegistry externalDataSourceRegistry)
                                        : base(mediator)
        {
            this.userPermission = userPermission;
            this.dialogWrapper = dialogWrapper;
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            // The registry may be null; then no connection refresh is registered and
            // CanExecuteCore stays false.
            if (this.externalDataSourceRegistry != null)
                RefreshCanExecuteWhen(this.externalDataSourceRegistry.ConnectionChanged);
        }

        public override string Title => Language.GetLang("LANG_IMPORT_IFC");

        protected override bool CanExecuteCore(object parameter)
        {
            return externalDataSourceRegistry != null &&
                   externalDataSourceRegistry.IsConnected;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Showing the dialog is the whole action; the command does nothing with any result.
            dialogWrapper.ShowAsDialog();
        }

        /// <summary>
        /// Two static checks: write rights on systems and limited rights on equipment.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteSystemPermission(userPermission),
                new HasAtLeastLimitedEquipmentPermission(userPermission)
            };
        }
    }
}
