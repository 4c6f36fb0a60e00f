/*
 * Moves the selected occurrences to one target equipment list type, which must be assigned through
 * TargetEquipmentListType before use. The command is enabled only when a target is set and the
 * user can edit it, and the selection is non-empty, saved and not read-only for the user; the move
 * service then decides. After a successful move, after-edit events are raised for every list type
 * involved and for the moved occurrences.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.Extensions;

namespace Desktop.Common.Occurrences.Commands
{
    public class MoveOccurrencesToEqListCommand : DesktopCommand
    {
        private readonly IMoveOccurrenceService moveOccurrenceService;
        private readonly IUserPermission userPermission;

        public MoveOccurrencesToEqListCommand(
            Mediator scope,
            IMoveOccurrenceService moveOccurrenceService,
            IUserPermission userPermission)
            : base(scope)
        {
            this.moveOccurrenceService = moveOccurrenceService;
            this.userPermission = userPermission;
        }

        public EquipmentListType TargetEquipmentListType { get; set; }

        /// <summary>
        /// A placeholder caption is shown when no target has been assigned.
        /// </summary>
        public override string Title => this.TargetEquipmentListType?.Name ?? "<No target list type>";

        protected override bool CanExecuteCore(object parameter)
        {
            if (this.TargetEquipmentListType == null || !this.userPermission.CanEditList(this.TargetEquipmentListType))
            {
                return false;
            }

            var occurrences = this.Scope.For<Occurrence>().Selection.Get();
            if (!occurrences.Any())
            {
                return false;
            }

            if (occurrences.Any(o => o.IsNew))
            {
                return false;
            }

            if (occurrences.Any(o => o.IsReadOnly(this.userPermission)))
            {
                return false;
            }

            return this.moveOccurrenceService.CanChangeEquipmentListTo(occurrences, this.TargetEquipmentListType);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastLimitedEquipmentPermission(this.userPermission) };
        }

        protected override void ExecuteCore(object parameter)
        {
            // The target is read into a local so the rest of this run uses one value even if the
            // property changes.
            var targetEquipmentListType = this.TargetEquipmentListType;
            if (targetEquipmentListType == null)
            {
                return;
            }

            this.MoveOccurrences(this.Scope.For<Occurrence>().Selection.Get(), targetEquipmentListType);
        }

        private void MoveOccurrences(IEnumerable<Occurrence> occurrences, EquipmentListType equipmentListType)
        {
            if (!occurrences.Any())
            {
                return;
            }

            // Captured before the move, because the service changes EquipmentListTypeId. Moving
            // from ids {1, 2} to 3 makes {1, 2, 3} the affected set.
            var oldEquipmentListIds = occurrences.Select(occ => occ.EquipmentListTypeId).Distinct().ToList();
            
            var service = this.moveOccurrenceService.MoveOccurrencesToEquipmentList(occurrences, equipmentListType);

            if (service)
            {
                var newEquipmentListIds = occurrences.Select(occ => occ.EquipmentListTypeId).Distinct().ToList();

                var affectedListTypes = oldEquipmentListIds.Union(newEquipmentListIds).Distinct().ToList();

                // The events carry new EquipmentListType objects that hold only an Id, so
                // listeners receive identifiers rather than loaded entities.
                this.Scope.For<EquipmentListType>()
                    .Edit.After.Fire(
                        affectedListTypes
                            .Select(x => new EquipmentListType { Id = x })
                            .AsList());

                // The moved occurrences get their own after-edit event so views showing them can
                // refresh.
                this.Scope.For<Occurrence>().Edit.After.Fire(occurrences.AsList());
            }
        }
    }
}
