/*
 * Builds one MoveOccurrencesToEqListCommand for each equipment list type that the move service
 * offers for the current occurrence selection. If the service says the selection's list can't be
 * changed, an empty sequence is returned. Each command is created through ICommandFactory with its
 * target set during creation.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Occurrences.Commands
{
    internal sealed class MoveOccurrencesToEqListCommandFactory : IMoveOccurrencesToEqListCommandFactory
    {
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly IMoveOccurrenceService moveOccurrenceService;

        public MoveOccurrencesToEqListCommandFactory(
            Mediator scope,
            ICommandFactory cmdFactory,
            IMoveOccurrenceService moveOccurrenceService)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.moveOccurrenceService = moveOccurrenceService;
        }

        public IEnumerable<MoveOccurrencesToEqListCommand> GetCommands()
        {
            var occurrences = this.scope.For<Occurrence>().Selection.Get();
            if (!this.moveOccurrenceService.CanChangeEquipmentList(occurrences))
            {
                return Enumerable.Empty<MoveOccurrencesToEqListCommand>();
            }

            // ToList runs the lazy iterator right away, so the service is queried and the commands
            // are created once, at call time.
            return this.DoGetCommands(occurrences).ToList();
        }

        private IEnumerable<MoveOccurrencesToEqListCommand> DoGetCommands(IEnumerable<Occurrence> occurrences)
        {
            foreach (var listType in this.moveOccurrenceService.GetEquipmentListsForMovingOccurrence(occurrences))
            {
                yield return this.CreateMoveOccurrencesToCommand(listType);
            }
        }

        private MoveOccurrencesToEqListCommand CreateMoveOccurrencesToCommand(EquipmentListType targetListType)
        {
            // The target is assigned in the initializer callback, and each command captures its
            // own list type.
            return this.cmdFactory.Create<MoveOccurrencesToEqListCommand>(
                cmd => { cmd.TargetEquipmentListType = targetListType; });
        }
    }
}
