/*
 * Adds finishes occurrences of chosen articles to every selected room, for one finishes-type
 * equipment list and category. ExecuteCore opens the add-occurrence dialog for the category, and
 * the dialog calls OnArticlesSelected with the picked articles. That callback re-reads the Room
 * selection and has the occurrence service build unsaved occurrences of quantity 1. It then pushes
 * them through the Occurrence add pipeline, with a persister save as the pipeline's step.
 * Availability depends on each selected room's cached equipment type for this list and is
 * re-checked when the selection, room items or focus change.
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
	public class CreateFinishesOccurrenceCommand : DesktopCommand
	{
		private readonly EquipmentListType equipmentListType;
		private readonly EquipmentListCategory category;
		private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;
		private readonly Lazy<ICreateOccurrenceService> occurrenceService;
		private readonly Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService;
		private readonly Lazy<IOccurrencePersister> occurrencePersister;
		private readonly IRoomEquipmentTypeCache cache;

		public CreateFinishesOccurrenceCommand(Mediator scope, EquipmentListType equipmentListType, EquipmentListCategory category,
			HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission, Lazy<ICreateOccurrenceService> occurrenceService, Lazy<IAddOccurrenceDialogService> addOccurrenceDialogService, Lazy<IOccurrencePersister> occurrencePersister, IRoomEquipmentTypeCache cache)
			: base(scope)
		{
			this.equipmentListType = equipmentListType;
			// This runs right after equipmentListType is set, so a non-finishes list type fails
			// construction with NotSupportedException before any other field is assigned.
			ThrowIfNotFinishes();
			this.category = category;
			this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;
			this.occurrenceService = occurrenceService;
			this.addOccurrenceDialogService = addOccurrenceDialogService;
			this.occurrencePersister = occurrencePersister;
			this.cache = cache;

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
			return new List<IStaticPermissionCheck>() { atLeastLimitedEquipmentPermission };
		}

		protected override bool CanExecuteCore(object parameter)
		{
			// All on an empty list is true, so an empty selection passes this check; deleted rooms
			// are not filtered out here.
			return Scope.For<Room>().Selection.Get().ToList().All(room => HasModifiableRoomEquipmentType(room, equipmentListType, cache));
		}

		protected override void ExecuteCore(object parameter)
		{
			addOccurrenceDialogService.Value.ShowAddOccurrenceDialog(category, OnArticlesSelected);
		}

		private static bool HasModifiableRoomEquipmentType(Room room, EquipmentListType equipmentListType, IRoomEquipmentTypeCache cache)
		{
			var roomEquipmentType = cache.Get(room, equipmentListType);
			if (roomEquipmentType == null)
				return false;

			// Only rooms whose own list is Unique or Derived may take new entries; a room with no
			// cached type for this list is refused.
			return roomEquipmentType.EquipmentStatus == EquipmentStatus.Unique || roomEquipmentType.EquipmentStatus == EquipmentStatus.Derived;
		}

		private void OnArticlesSelected(IList<Article> articles)
		{
			// The selection is read when the dialog's callback runs, not when the dialog opened;
			// an empty selection adds nothing.
			var currentRooms = Scope.For<Room>().Selection.Get().ToList();

			if (currentRooms.IsNullOrEmpty())
				return;

			var occurrences = occurrenceService.Value.AddUnsavedFinishesOccurrences(articles, currentRooms, equipmentListType, new Quantity(1), category);

			// The save lambda turns the persister status into the bool the add pipeline expects:
			// only PersistOperationStatus.Success counts as a completed add.
			Scope.For<Occurrence>().Add.ExecuteMany(occurrences.ToList(), list => occurrencePersister.Value.Save(list) == PersistOperationStatus.Success);
		}

		private void ThrowIfNotFinishes()
		{
			if (!equipmentListType.IsFinishesType)
				throw new NotSupportedException("Not supported");
		}
	}
}
