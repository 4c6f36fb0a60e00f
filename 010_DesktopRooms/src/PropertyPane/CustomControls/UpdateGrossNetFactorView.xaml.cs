/*
 * Provides the gross/net factor button for a room level and the logic behind it. The factory
 * builds the view through the dispatcher helper, with a view model holding the level, a save
 * callback and the services. Clicking runs OnUpdate. It counts the level's descendants and offers,
 * in a task dialog, to copy the factor to all of them or only to those without one. After a
 * successful update, it informs the user and publishes ReloadRoomLevelsEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Events;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using TaskDialogInterop;

namespace Desktop.Rooms.PropertyPane.CustomControls {
	internal class CustomControlFactory : ICustomControlFactory {
		private readonly IRoomLevelService roomLevelService;
		private readonly GetMainWindow getMainWindow;
		private readonly IMessageBoxService messageBoxService;
		private readonly IMessenger messenger;

		public CustomControlFactory(IRoomLevelService roomLevelService, GetMainWindow getMainWindow, IMessageBoxService messageBoxService, IMessenger messenger) {
			this.roomLevelService = roomLevelService;
			this.getMainWindow = getMainWindow;
			this.messageBoxService = messageBoxService;
			this.messenger = messenger;
		}

		public UserControl CreateUpdateGrossNetFactorControl(RoomLevel roomLevel, Func<bool> saveRoomLevel) {
			// The view and its view model are created inside the dispatcher helper's Invoke, and
			// the built control is returned.
			return Frontend.WPF.Multithreading.DispatcherHelper.Invoke<UserControl>(() => new UpdateGrossNetFactorView {
				DataContext = new UpdateGrossNetFactorViewModel(roomLevel, saveRoomLevel, roomLevelService, getMainWindow, messageBoxService, messenger)
			});
		}
	}

	public partial class UpdateGrossNetFactorView : UserControl {
		public UpdateGrossNetFactorView() {
			// These values are set before InitializeComponent, so any XAML attribute for the same
			// property overwrites them.
			SetCommonProperties();
			InitializeComponent();
			// Icon is an element from the XAML and exists only after InitializeComponent.
			Icon.ToolTip = Languages.Language.GetLang("LANG_TOOLTIP_UPDATE_GROSS_NET_FACTOR");
		}

		private void SetCommonProperties() {
			Width = 17;
			Height = 17;
			VerticalAlignment = VerticalAlignment.Center;
			// Keeps the current top and bottom margins and sets only the horizontal spacing to 8.
			var topMargin = Margin.Top;
			var bottomMargin = Margin.Bottom;
			Margin = new Thickness(8, topMargin, 8, bottomMargin);
		}
	}

	public class UpdateGrossNetFactorViewModel {
		private readonly RoomLevel roomLevel;
		private readonly Func<bool> saveRoomLevel;
		private readonly IRoomLevelService roomLevelService;
		private readonly GetMainWindow getMainWindow;
		private readonly IMessageBoxService messageBoxService;
		private readonly IMessenger messenger;

		public UpdateGrossNetFactorViewModel(
				RoomLevel roomLevel, Func<bool> saveRoomLevel, IRoomLevelService roomLevelService, GetMainWindow getMainWindow, IMessageBoxService messageBoxService, IMessenger messenger) {
			this.roomLevel = roomLevel;
			this.saveRoomLevel = saveRoomLevel;
			this.roomLevelService = roomLevelService;
			this.getMainWindow = getMainWindow;
			this.messageBoxService = messageBoxService;
			this.messenger = messenger;
			UpdateCommand = new DelegateCommand(OnUpdate);
		}

		public DelegateCommand UpdateCommand { get; }

		private void OnUpdate() {
			// Without a level, or when the count result has id 0 or no descendants, no dialog is
			// shown.
			if (roomLevel == null) return;
			var countResult = roomLevelService.CountDescendants(roomLevel.Id);
			if (countResult.RoomLevelId == 0) return;
			if (countResult.AllDescendantsCount == 0) return;
			string[] buttons;
			// A third choice appears only when some descendants lack a factor. For example, 5
			// descendants with 2 missing gives the buttons "all (5)", "some (2)" and cancel.
			if (countResult.DescendantsWithNoGrossNetFactorCount > 0) {
				buttons = new[] {
					Languages.Language.GetLang("LANG_UPDATE_GROSS_NET_FACTOR_IN_ALL_LEVELS").FormatWith(countResult.AllDescendantsCount),
					Languages.Language.GetLang("LANG_UPDATE_GROSS_NET_FACTOR_IN_SOME_LEVELS").FormatWith(countResult.DescendantsWithNoGrossNetFactorCount),
					Languages.Language.GetLang("LANG_CANCEL")
				};
			} else {
				buttons = new[] {
					Languages.Language.GetLang("LANG_UPDATE_GROSS_NET_FACTOR_IN_ALL_LEVELS").FormatWith(countResult.AllDescendantsCount),
					Languages.Language.GetLang("LANG_CANCEL")
				};
			}

			var res = TaskDialog.Show(new TaskDialogOptions {
				Owner = getMainWindow(),
				Title = Languages.Language.GetLang("LANG_UPDATE_ROOM_FUNCTIONS_BELOW", roomLevel.NameAndNumber),
				MainIcon = VistaTaskDialogIcon.Information,
				MainInstruction = Languages.Language.GetLang("LANG_COPY_GROSS_NET_FACTOR_TO_DESCENDANTS"),
				CommandButtons = buttons
			});
			// CommandButtonResult is the index of the clicked command button, and the array length
			// tells the two layouts apart. Cancel is the last index and triggers nothing.
			if (buttons.Length == 3) {
				if (res.CommandButtonResult == 0) OverwriteAllDescendants(roomLevel, countResult);
				if (res.CommandButtonResult == 1) OverwriteSomeDescendants(roomLevel, countResult);
			} else {
				if (res.CommandButtonResult == 0) OverwriteAllDescendants(roomLevel, countResult);
			}
		}

		private void OverwriteAllDescendants(RoomLevel currentRoomLevel, RoomLevelDescendantCountResult countResult) {
			// The current level is saved first, so descendants receive the stored factor. If
			// saving fails, nothing is copied and no message is shown.
			if (!saveRoomLevel()) return;
			var isSuccess = roomLevelService.UpdateAllDescendantRoomLevels(
				currentRoomLevel.Id, Convert.ToDouble(currentRoomLevel.GrossNetFactor));
			// The count shown comes from the result read before the dialog, not from the update
			// itself.
			if (isSuccess) {
				messageBoxService.Inform(
					Languages.Language.GetLang("LANG_ROOM_FUNCTIONS_WERE_UPDATED").FormatWith(countResult.AllDescendantsCount),
					Languages.Language.GetLang("LANG_GROSS_NET_FACTOR_UPDATED_IN_ROOM_FUNCTIONS_BELOW"));
				messenger.Publish(new ReloadRoomLevelsEvent());
			}
		}

		/// <summary>
		/// Mirrors OverwriteAllDescendants, but the service only touches descendants with no factor
		/// and the message reports that count.
		/// </summary>
		private void OverwriteSomeDescendants(RoomLevel currentRoomLevel, RoomLevelDescendantCountResult countResult) {
			if (!saveRoomLevel()) return;
			var isSuccess =
				roomLevelService.UpdateDescendantRoomLevelsWithNoGrossNetFactor(currentRoomLevel.Id,
				Convert.ToDouble(currentRoomLevel.GrossNetFactor));
			if (isSuccess) {
				messageBoxService.Inform(
					Languages.Language.GetLang("LANG_ROOM_FUNCTIONS_WERE_UPDATED").FormatWith(countResult.DescendantsWithNoGrossNetFactorCount),
					Languages.Language.GetLang("LANG_GROSS_NET_FACTOR_UPDATED_IN_ROOM_FUNCTIONS_BELOW"));
				messenger.Publish(new ReloadRoomLevelsEvent());
			}
		}
	}
}
