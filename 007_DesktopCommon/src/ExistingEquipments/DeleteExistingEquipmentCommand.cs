/*
 * Deletes the selected existing-equipment records after the user confirms. Write equipment
 * permission is required, and the command is enabled whenever any equipment is selected. The
 * confirmation text depends on how many items are selected. Each item is then deleted through the
 * Delete action, which calls ErrorHandledDelete with the SQL executer.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Languages;
using System.Linq;

namespace Desktop.Common.ExistingEquipments
{
    public class DeleteExistingEquipmentCommand : DesktopCommand
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IUserPermission userPermission;

        public DeleteExistingEquipmentCommand(
            Mediator scope,
            IMessageBoxService messageBoxService,
            ISqlExecuter sqlExecuter,
            IUserPermission userPermission)
            : base(scope)
        {
            this.messageBoxService = messageBoxService;
            this.sqlExecuter = sqlExecuter;
            this.userPermission = userPermission;

            this.RefreshCanExecuteWhenSelectionChange<ExistingEquipment>();
            this.RefreshCanExecuteWhenItemChange<ExistingEquipment>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE"); }
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new[] { new HasAtLeastWriteEquipmentPermission(this.userPermission) };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return this.Scope.For<ExistingEquipment>().Selection.Get().Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selection = this.Scope.For<ExistingEquipment>().Selection.Get();

            // Returning on an empty selection guarantees that First() below always has an element.
            if (!selection.Any())
            {
                return;
            }

            // Selecting three items shows the generic marked-elements message. A single item with
            // Id 42 shows the confirm text followed by " 42".
            string confirmMessage = selection.Count > 1
                ? Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS")
                : string.Format("{0} {1}", Language.GetLang("LANG_CONFIRM_DELETE"), selection.First().Id);
            bool confirm = this.messageBoxService.Confirm(confirmMessage, Language.GetLang("LANG_DELETE"));
            if (!confirm)
            {
                return;
            }

            // ExecuteMany hands every selected item to ErrorHandledDelete, one at a time, using
            // the shared SQL executer.
            this.Scope.For<ExistingEquipment>().Delete.ExecuteMany(selection, existingEquipment => this.ErrorHandledDelete(this.sqlExecuter, existingEquipment));
        }
    }
}
