/*
 * Runs the integrity-rule check on the selected rooms. When the check returns any results, it
 * publishes a request on the global messenger for a result-list dialog, with the over-specified
 * check switched off. The command is enabled only when at least one room is selected and none of
 * the selected rooms is marked deleted. It also requires read permission for both equipment and
 * rooms.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.IntegrityRules;
using Frontend.Infrastructure.Notification;
using Mediator = Frontend.Infrastructure.Notification.Mediator;

namespace Desktop.Rooms.Commands
{
    public class CheckForUnderSpecifiedIntegrityRulesCommand : DesktopCommand
    {
        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_UNDERPROGRAMMED");
            }
        }

        private readonly IUserPermission userPermission;
        private readonly IIntegrityRuleService ruleService;

        public CheckForUnderSpecifiedIntegrityRulesCommand(
            Mediator scope,
            IUserPermission userPermission,
            IIntegrityRuleService ruleService) : base(scope)
        {
            this.userPermission = userPermission;
            this.ruleService = ruleService;
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var rooms = Scope.For<Room>().Selection.Get().ToList();
            // Any() guards the empty selection: with zero rooms the command stays disabled, even
            // though the deleted check would pass for an empty list.
            return rooms.Any() && !rooms.Any(room => room.Deleted);
        }

        protected override void ExecuteCore(object parameter)
        {
            var rooms = Scope.For<Room>().Selection.Get().ToList();
            var ruleCheckResults = ruleService.CheckRulesForRooms(rooms);

            // An empty result list ends the command silently, so no dialog opens when no rule
            // reports anything.
            if (!ruleCheckResults.Any())
            {
                return;
            }

            var requestDialog = new RequestIntegrityRuleCheckResultListDialog
            {
                CheckForOverspecified = false,
                RuleCheckResults = ruleCheckResults
            };

            Messenger.GlobalMessenger.Publish(requestDialog);
        }


        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new IStaticPermissionCheck[]
            {
                new HasAtLeastReadEquipmentPermission(userPermission),
                new HasAtLeastReadRoomPermission(userPermission),
            };
        }
    }
}
