/*
 * Adds room occurrences of chosen articles to the selected non-deleted rooms, for one equipment
 * list type that is not a finishes type. ExecuteCore opens the add-occurrence dialog for that list
 * type, and OnArticlesSelected receives the picked articles. It builds unsaved occurrences of
 * quantity 1 for the current rooms, then saves them through the Occurrence add pipeline.
 * Availability needs list-specific permission and a cached Unique or Derived equipment type on
 * every non-deleted selected room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Rooms.Services;
using Domain;
using Domain.Services;
using Domain.Validations;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class CreateRoomOccurrenceCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly EquipmentListType equipmentListType;
		private readonly Lazy<ICreateOccurrenceService> occurrenceService;
		private readonly Lazy<IOccurrencePersister> occurrencePersister;
		private readonly Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService;
		private readonly IRoomEquipmentTypeCache cache;

		public CreateRoomOccurrenceCommand(Mediator scope, IUserPermission userPermission, EquipmentListType equipmentListType,
			Lazy<IAddOccurrenceDialogService> dialogService, Lazy<ICreateOccurrenceService> occurrenceService, Lazy<IOccurrencePersister> occurrencePersister, IRoomEquipmentTypeCache cache)
			: base(scope)
		{
			this.userPermission = userPermission;
			this.equipmentListType = equipmentListType;
			// This is checked right after equipmentListType is assigned, so a finishes list type
			// throws NotSupportedException; those lists belong to CreateFinishesOccurrenceCommand.
			ThrowIfFinishes();
			this.occurrenceService = occurrenceService;
			this.occurrencePersister = occurrencePersister;
			this.cache = cache;
			addOccurrenceDialogService = dialogService;
			RefreshCanExecuteWhenSelectionChange<Room>();
			RefreshCanExecuteWhenItemChange<Room>();
			RefreshCanExecuteWhenFocusChange();
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_ADD_OCCURRENCE"); }
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// The permission check is scoped to this command's equipment list type rather than to
			// equipment in general.
			return new List<IStaticPermissionCheck>() { new HasLimitedPermissionToEquipmentList(userPermission, equipmentListType) };
		}

		protected override bool CanExecuteCore(object parameter)
		{
			var rooms = Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();
			// Deleted rooms are dropped first, and Any rejects an empty result: one deleted room
			// plus one Unique room gives true, but only deleted rooms give false.
			return rooms.Any() && rooms.All(room => HasModifiableRoomEquipmentType(room, equipmentListType, cache));
		}

		protected override void ExecuteCore(object parameter)
		{
			addOccurrenceDialogService.Value.ShowAddOccurrenceDialog(OnArticlesSelected, equipmentListType);
		}

		private static bool HasModifiableRoomEquipmentType(Room room, EquipmentListType equipmentListType, IRoomEquipmentTypeCache cache)
		{
			var roomEquipmentType = cache.Get(room, equipmentListType);
			if (roomEquipmentType == null)
				return false;

			// Only rooms whose own list is Unique or Derived may take new entries; a missing cached
			// type refuses the room.
			return roomEquipmentType.EquipmentStatus == EquipmentStatus.Unique || roomEquipmentType.EquipmentStatus == EquipmentStatus.Derived;
		}

		private void OnArticlesSelected(IList<Article> articles)
		{
			// This applies the same deleted-room filter as CanExecuteCore, but to the selection as
			// it stands when the articles come back.
			var currentRooms = Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

			if (currentRooms.IsNullOrEmpty())
				return;

			var occurrences = occurrenceService.Value.AddUnsavedRoomOccurrences(articles, currentRooms, equipmentListType, new Quantity(1));

			// Only PersistOperationStatus.Success counts as a successful add step.
			Scope.For<Occurrence>().Add.ExecuteMany(occurrences.ToList(), list => occurrencePersister.Value.Save(list) == PersistOperationStatus.Success);
		}

		private void ThrowIfFinishes()
		{
			if (equipmentListType.IsFinishesType)
				throw new NotSupportedException("Not supported");
		}
	}
}
