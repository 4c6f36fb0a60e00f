/*
 * Command that checks the selected rooms for over-specified integrity rules and, when the rule
 * service reports results, publishes a global request to show them in a result list dialog.
 * Enabling and executing both read the current room selection from the mediator scope, and the
 * enabled state is refreshed whenever that selection changes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using Domain;
using Domain.Services.IntegrityRules;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CheckForOverSpecifiedIntegrityRulesCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IIntegrityRuleService ruleService;

        public CheckForOverSpecifiedIntegrityRulesCommand(Mediator scope, IUserPermission userPermission, IIntegrityRuleService ruleService) : base(scope)
        {
            this.userPermission = userPermission;
            this.ruleService = ruleService;
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_OVERPROGRAMMED"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var allRooms = Scope.For<Room>().Selection.Get().ToList();

            // An empty selection disables the command, and so does a selection containing even one
            // deleted room.
            if (allRooms.Any())
                return !allRooms.Any(room => room.Deleted);

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            var allRooms = Scope.For<Room>().Selection.Get().ToList();
            var ruleCheckResults = ruleService.CheckRulesForRooms(allRooms);

            // No results means no dialog at all, so the user sees nothing when the check finds
            // nothing.
            if (!ruleCheckResults.Any())
                return;

            var eventInfo = new RequestIntegrityRuleCheckResultListDialog
            {
                CheckForOverspecified = true,
                RuleCheckResults = ruleCheckResults
            };

            Messenger.GlobalMessenger.Publish(eventInfo);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Both read permissions are required, on equipment and on rooms.
            return new IStaticPermissionCheck[]
            {
                new HasAtLeastReadEquipmentPermission(userPermission),
                new HasAtLeastReadRoomPermission(userPermission)
            };
        }
    }
}
