/*
 * Moves the selected occurrences into another room that the user picks in a room dialog. The
 * command is enabled only for a saved selection where every occurrence has a room, and whose root
 * occurrences share one room and one equipment list type; the move service has the final say.
 * ExecuteCore reloads the rooms and publishes a dialog request carrying the source room, the
 * shared list type and a callback. The callback raises before-edit events, runs the move through
 * the scope's edit pipeline, and on success raises after-edit events for the affected list types
 * and the source room.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
    public class MoveOccurrencesInSameRoomToRoomCommand : DesktopCommand
    {
        private readonly IMoveOccurrenceService moveOccurrenceService;
        private readonly IItemCache itemCache;
        private readonly IOccurrenceReloader reloader;
        private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;

        /// <summary>
        /// Resolved once, when the command is constructed, and reused as the dialog title.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_MOVE_OCCURRENCE");

        public MoveOccurrencesInSameRoomToRoomCommand(Mediator scope,
            IMoveOccurrenceService moveOccurrenceService,
            IItemCache itemCache,
            IOccurrenceReloader reloader,
            HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission,
            IDbItemBuilderFactory dbItemMapperBuilderFactory) : base(scope)
        {
            this.moveOccurrenceService = moveOccurrenceService;
            this.itemCache = itemCache;
            this.reloader = reloader;
            this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenFocusChange();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selection = Scope.For<Occurrence>().Selection.Get();
            if (!selection.Any())
            {
                return false;
            }

            if (selection.Any(o => o.IsNew))
            {
                return false;
            }

            // A RoomId of 0 is treated as having no room, which disables the command.
            if (selection.Any(o => o.RoomId == 0))
            {
                return false;
            }

            // Only occurrences without a ParentOccurrenceId are checked for a shared room and list
            // type. Child occurrences in the selection are not compared.
            var rootOccurrences = selection.Where(o => !o.ParentOccurrenceId.HasValue).ToList();

            // A selection made up only of child occurrences is rejected here.
            if (rootOccurrences.IsNullOrEmpty())
            {
                return false;
            }
            // For example, roots in rooms 3 and 4 give a distinct count of 2, so the command is
            // disabled.
            if (rootOccurrences.Select(o => o.RoomId).Distinct().Count() != 1)
            {
                return false;
            }
            if (rootOccurrences.Select(o => o.EquipmentListTypeId).Distinct().Count() != 1)
            {
                return false;
            }

            return this.moveOccurrenceService.CanOccurrencesBeMoved(rootOccurrences);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { this.atLeastLimitedEquipmentPermission };
        }

        protected override void ExecuteCore(object parameter)
        {
            var occurrences = Scope.For<Occurrence>().Selection.Get();
            if (occurrences.IsNullOrEmpty())
            {
                return;
            }

            // Fills in the Room of each occurrence so it can be read on the next line.
            this.reloader.ReloadWithRoom(occurrences);
            // Nulls are dropped before Distinct. ThrowIfNullOrEmpty throws if no room was loaded,
            // and Single throws if more than one distinct room remains.
            var selectedRooms = occurrences.Select(o => o.Room).IgnoreNulls().Distinct().AsList();
            selectedRooms.ThrowIfNullOrEmpty("rooms");
            this.ExecuteWhenOccurrencesHaveRoom(occurrences, selectedRooms.Single());
        }

        private void ExecuteWhenOccurrencesHaveRoom(ReadOnlyCollection<Occurrence> selection, Room room)
        {
            // Nothing when the selection spans several list types or the cache has no matching
            // entry. The dialog then gets no preset list.
            var equipmentListToMoveTo = this.GetEquipmentListForOccurrences(selection);

            // The move itself happens in MoveOccurrenceToRoom, which the dialog receives as its
            // callback, not in this method.
            Messenger.GlobalMessenger.Publish(
                new Common.Events.RequestSelectSingleRoomDialog(
                    this.MoveOccurrenceToRoom,
                    new List<Responsibility>(),
                    equipmentListToMoveTo,
                    room,
                    Title));
        }

        private Maybe<EquipmentListType> GetEquipmentListForOccurrences(ReadOnlyCollection<Occurrence> selection)
        {
            // First would throw on an empty selection. ExecuteCore returns before getting here in
            // that case.
            var firstEquipmentListTypeId = selection.First().EquipmentListTypeId;
            var equipmentListToMoveTo = Maybe<EquipmentListType>.Nothing;
            if (selection.All(occ => occ.EquipmentListTypeId == firstEquipmentListTypeId))
            {
                equipmentListToMoveTo = this.itemCache.Items<EquipmentListType>().FirstOrNothing(x => x.Id == firstEquipmentListTypeId);
            }

            return equipmentListToMoveTo;
        }

        private void MoveOccurrenceToRoom(Room targetRoom, EquipmentListType equipmentListType)
        {
            // The selection is read again when the callback runs rather than captured when the
            // dialog opened.
            var selection = this.Scope.For<Occurrence>().Selection.Get();
            if (!selection.Any())
            {
                return;
            }

            // List types must be loaded so the source set can be captured before the move
            // reassigns them.
            this.EnsureEquipmentListTypeLoaded(selection);
            var equipmentListSource =
                selection
                    .Select(occ => occ.EquipmentListType)
                    .Distinct()
                    .ToList();
            // Single throws if the selection spans more than one distinct room.
            var sourceRoom = selection.Select(o => o.Room).Distinct().Single();
            equipmentListSource.ThrowIfAnyNulls("equipmentListSource");
            // If either before-edit event returns false, the method stops and nothing is moved.
            if (!this.Scope.For<EquipmentListType>().Edit.FireBefore(equipmentListType))
            {
                return;
            }

            if (!this.Scope.For<Room>().Edit.FireBefore(sourceRoom))
            {
                return;
            }

            Func<IList<Occurrence>, bool> service =
                occurrencesList =>
                    this.moveOccurrenceService.MoveOccurrenceToRoom(
                        occurrencesList,
                        targetRoom,
                        equipmentListType);
            var result = this.Scope.For<Occurrence>().Edit.ExecuteMany(selection, service);

            if (result)
            {
                // Destination types are read after the move. For example, source {A, B} and
                // destination {C} lead to after-edit events for A, B and C.
                var destinationListTypes =
                    selection
                        .Select(occ =>
                            occ.EquipmentListType)
                        .Distinct()
                        .ToList();

                var affectedListTypes =
                    equipmentListSource
                        .Union(destinationListTypes)
                        .Distinct()
                        .ToList();

                this.Scope.For<EquipmentListType>().Edit.After.Fire(affectedListTypes);

                // Only the source room gets an after-edit event here.
                this.Scope.For<Room>().Edit.FireAfter(sourceRoom);
            }
        }

        private void EnsureEquipmentListTypeLoaded(IEnumerable<Occurrence> occurrences)
        {
            // Only occurrences whose EquipmentListType is still null are reloaded, together with
            // that navigation.
            var eqListsNotLoaded = occurrences.Where(o => o.EquipmentListType == null).ToList();
            this.dbItemMapperBuilderFactory.Get<Occurrence>()
                .Including(o => o.EquipmentListType)
                .Reload(eqListsNotLoaded);
        }
    }
}
