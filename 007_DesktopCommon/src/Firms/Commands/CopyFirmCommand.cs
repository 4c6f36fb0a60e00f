/*
 * Copies the single selected firm through the copy service, adds the copy to the firm collection
 * of the shared mediator scope, and moves focus and selection onto it. The command re-evaluates
 * whether it can run when the firm selection changes or a firm item changes. It is enabled only
 * when exactly one firm is selected and the user's firm rights pass the level comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class CopyFirmCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ICopyFirmService copyFirmService;

        public override string Title { get; } = Language.GetLang("LANG_COPY_COMPANY");

        public CopyFirmCommand(Mediator scope, IUserPermission userPermission, ICopyFirmService copyFirmService)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.copyFirmService = copyFirmService;
            // Without these two subscriptions, CanExecuteCore would not be re-queried when the
            // firm selection or a firm item changes.
            this.RefreshCanExecuteWhenSelectionChange<Firm>();
            this.RefreshCanExecuteWhenItemChange<Firm>();
        }

        /// <summary>
        /// Rights are compared by enum ordering: any level less than or equal to WITH_FIRM passes,
        /// so the order of PermissionLevel decides which levels count as enough.
        /// </summary>
        private bool UserHasPermission => userPermission.FirmRights <= PermissionLevel.WITH_FIRM;

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>()
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastWriteFirmPermission(userPermission)
            };
        }

        protected override void ExecuteCore(object parameter)
        {
            var firm = Scope.For<Firm>().Selection.Get().FirstOrDefault();
            // The success flag is handed to Add through a predicate that ignores its argument and
            // returns that flag for the copied firm.
            bool result = copyFirmService.CopyFirm(firm, out Firm copiedFirm);
            // Focus and selection move only when Add reports success.
            if (Scope.For<Firm>().Add.Execute(new[] { copiedFirm }, f => result))
            {
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(Firm)), typeof(Firm));
                // Clearing the selection first leaves the copy as the only selected firm.
                Scope.For<Firm>().Selection.Clear();
                Scope.For<Firm>().Selection.Set(copiedFirm);
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            if (Scope.For<Firm>().Selection.Get().FirstOrDefault() == null
                          || !UserHasPermission
                          || Scope.For<Firm>().Selection.Get().Count != 1)
            {
                return false;
            }

            return true;
        }
    }
}
