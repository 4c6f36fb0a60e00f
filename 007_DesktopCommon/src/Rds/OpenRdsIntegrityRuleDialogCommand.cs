/*
 * A desktop command that opens the RDS integrity rule dialog through DialogRequest. Its title is
 * fixed in the current language when the command is created.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Rds
{
    public sealed class OpenRdsIntegrityRuleDialogCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        public override string Title { get; } = Language.GetLang("LANG_RFP_ARTICLE_RULE");

        public OpenRdsIntegrityRuleDialogCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            DialogRequest.ShowRdsIntegrityRuleDialog();
        }

        /// <summary>
        /// Returns two checks to the base class: read access to equipment and read access to rooms.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new IStaticPermissionCheck[]
            {
                new HasAtLeastReadEquipmentPermission(userPermission),
                new HasAtLeastReadRoomPermission(userPermission)
            };
        }
    }
}
