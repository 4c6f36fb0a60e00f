/*
 * Adds one room under the currently selected room level through a property dialog. It stops with a
 * message when no level is selected or when the level has sub-levels. Otherwise a new Room tied to
 * that level is shown in a PropertyDialog that lists name, description, drawing name and program
 * area, and number and name must be non-empty. When the user confirms, the room goes through the
 * scope's Add pipeline, which saves it with a DbItemPersisterBase and runs the properties
 * provider's post-save actions. After that the room list gets focus and the new room is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Desktop.Rooms.RoomList;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class CreateRoomSimpleCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly ISqlExecuter executer;
		private readonly IRoomLevelService roomLevelService;
		private readonly Frontend.Controls.WPF.Property.IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
		private readonly IMessageBoxService messageBoxService;

		public CreateRoomSimpleCommand(
		    Mediator scope,
		    IUserPermission userPermission,
		    ISqlExecuter executer,
		    IRoomLevelService roomLevelService,
		    Frontend.Controls.WPF.Property.IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory,
		    IMessageBoxService messageBoxService)
			: base(scope)
		{
		    this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
		    this.messageBoxService = messageBoxService;
		    this.userPermission = userPermission;
			this.executer = executer;
			this.roomLevelService = roomLevelService;

			// Asks the base command to re-evaluate whether it can run whenever the room-level or
			// room selection changes.
			RefreshCanExecuteWhenSelectionChange<RoomLevel>();
			RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_ADD_ROOM"); }
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// Only write permission on rooms is demanded up front; the checks on the level happen
			// when the command executes.
			return new List<IStaticPermissionCheck>
			{
				new HasAtLeastWriteRoomPermission(userPermission)
			};
		}

		protected override void ExecuteCore(object parameter)
		{
			// Only the first selected level is used; any other selected levels are ignored.
			var selectedLevel = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
			if (selectedLevel == null)
			{
				messageBoxService.Inform(Language.GetLang("LANG_SELECT_ROOM_FUNCTION_LEVEL"), Language.GetLang("LANG_ADD_ROOM"));
				return;
			}

		    // Rooms can only be attached to a level without child levels, so a level with
		    // sub-levels is refused with a message.
		    if (roomLevelService.HasChildrenLevels(selectedLevel))
			{
				messageBoxService.Inform(Language.GetLang("LANG_UNABLE_TO_ADD_ROOM_LEVEL_HAS_SUB_LEVELS"),
					Language.GetLang("LANG_ADD_ROOM"));
				return;
			}

			var item = new Room {RoomLevel = selectedLevel};
			var propertiesProvider = displayablePropertiesProviderFactory.GetFor(item);
			var dialog = new PropertyDialog();
			// The dialog creates its own view model as DataContext; the cast expects a
			// PropertyDialogViewModel there.
			var vm = (PropertyDialogViewModel) dialog.DataContext;

		    // DialogProperties and ValidateRules are passed as callbacks that receive the Room
		    // property mapper and choose which fields are shown and which are validated.
		    var dataProvider = new SimpleDialogDataProvider<Room>(item, propertiesProvider, DialogProperties, executer)
		    {
		        Title = Language.GetLang("LANG_CREATE_ROOM")
		    };

		    // The returned collection is discarded; the provider is asked for its property groups
		    // once before the view model loads it.
		    var _ = dataProvider.GetDisplayablePropertiesGroupCollection();

            vm.Load(dataProvider, new PropertyValidator<Room>(ValidateRules));

			// If the dialog is cancelled, nothing is saved and the new Room exists only in memory.
			if (!new WpfUtilWrapper().ShowDialog(dialog, vm))
				return;

			var persister = new DbItemPersisterBase<Room>(DbItemMapperManager.GetInstance<Room>(), executer);
			// Add.Execute runs the save callback, and its boolean result decides whether focus and
			// selection move to the new room.
			if (Scope.For<Room>().Add.Execute(new[]{item}, r =>
			{
				var result = persister.Save(r);
			    if (result)
			    {
			        // Post-save actions run only after a successful save, using the property
			        // values the user entered in the dialog.
			        propertiesProvider.PerformPostSaveActions(vm.Properties, true);
			    }

			    return result;
			}))
			{
				Scope.Focus.Set<RoomListViewModel, Room>();
				Scope.For<Room>().Selection.Set(item);
			}
		}

		private IDisplayablePropertiesGroupCollection DialogProperties(IItemPropertyMapper<Room> mapper)
		{
			return DisplayablePropertiesGroupCollection.CreateFromDefinitions(new AttributeDefinition[]
			{
				mapper.GetProperty(x => x.Name),
				mapper.GetProperty(x => x.Description),
				mapper.GetProperty(x => x.DrawingName),
				mapper.GetProperty(x => x.ProgramArea)
			});
		}

		/// <summary>
		/// Number and Name must be non-empty strings; a null value also fails the check.
		/// </summary>
		private Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(IItemPropertyMapper<Room> mapper)
		{
			return new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>
				{
					{mapper.GetProperty(x => x.Number), (model) => !string.IsNullOrEmpty((string)model.Value)},
					{mapper.GetProperty(x => x.Name), (model) => !string.IsNullOrEmpty((string)model.Value)}
				};
		}
	}
}
