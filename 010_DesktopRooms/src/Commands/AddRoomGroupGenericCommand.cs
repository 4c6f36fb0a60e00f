/*
 * Adds either a new room group type or a new room group, depending on the mode the base class
 * reports. In Root mode it creates a group type, and in GroupType mode it creates a group under
 * the selected type. Each path creates an unnamed object through the lazily resolved group service
 * and opens a property dialog bound to it. Only when the dialog is confirmed does it save the
 * object through the scope's Add pipeline and select it. The two ValidateRules and
 * DialogProperties overloads are picked by the generic type of the dialog data provider, so each
 * path gets its own fields and name check.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Property;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class AddRoomGroupGenericCommand : RoomGroupGenericCommandBase
    {
        private readonly Lazy<IRoomGroupService> roomGroupService;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;
        private readonly ISqlExecuter executer;
        private readonly IUserPermission userPermission;

        public AddRoomGroupGenericCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IRoomGroupService> roomGroupService,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory,
            ISqlExecuter executer) : base(scope)
        {
            this.userPermission = userPermission;
            this.roomGroupService = roomGroupService;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
            this.executer = executer;
        }

        /// <summary>
        /// The label follows the current mode: new group type at the root, new group on a group
        /// type, and a generic add text for any other mode.
        /// </summary>
        public override string Title
        {
            get
            {
                switch (GetCurrentMode())
                {
                    case Mode.Root:
                        return Language.GetLang("LANG_NEW_ZONETYPE");
                    case Mode.GroupType:
                        return Language.GetLang("LANG_NEW_ZONE");
                    default:
                        return Language.GetLang("LANG_ADD");
                }
            }
        }

        /// <summary>
        /// Raising the Title change here means every availability check also refreshes the bound
        /// label, so the caption stays in step with the selection that decides the mode. The
        /// command is enabled only in Root or GroupType mode.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var mode = GetCurrentMode();

            OnPropertyChanged("Title");

            return mode == Mode.Root || mode == Mode.GroupType;
        }

        protected override void ExecuteCore(object parameter)
        {
            var mode = GetCurrentMode();

            // Any other mode falls through and does nothing, which matches what CanExecuteCore
            // allows.
            switch (mode)
            {
                case Mode.Root:
                    AddRoomGroupType();
                    return;
                case Mode.GroupType:
                    AddRoomGroup();
                    return;
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }

        private void AddRoomGroupType()
        {
            // A single selected root is needed; when OnlyOrDefault gives null, the method returns
            // before anything is created.
            var selectedObject = Scope.For<RootModel>().Selection.Get().OnlyOrDefault();

            if (selectedObject == null)
            {
                return;
            }

            // The type starts with an empty name. The Name rule in ValidateRules returns false for
            // an empty value, so the dialog starts out failing that check.
            var groupType = roomGroupService.Value.CreateGroupType(string.Empty);
            var displayablePropertiesProvider = displayablePropertiesProviderFactory.GetFor(groupType);

            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            var dataProvider = new SimpleDialogDataProvider<RoomGroupType>(
                groupType,
                displayablePropertiesProvider,
                DialogProperties,
                executer)
            {
                Title = Title
            };
            // The validator receives the RoomGroupType overload of ValidateRules, and the data
            // provider receives the matching DialogProperties overload.
            viewModel.Load(dataProvider, new PropertyValidator<RoomGroupType>(ValidateRules));
            var messageBoxService = new WpfUtilWrapper();
            // When the dialog returns false, nothing is added through the scope.
            if (messageBoxService.ShowDialog(dialog, viewModel))
            {
                // Add.Execute runs the service Save on the new type, and the selection changes
                // only when Save reports success.
                if (Scope.For<RoomGroupType>().Add.Execute(new[] { groupType }, a => roomGroupService.Value.Save(a)))
                {
                    // Selecting the new type is put off by 500 through the dispatcher, while
                    // AddRoomGroup selects its new group at once.
                    DispatcherHelper.DelayedExecution(
                        () => Scope.For<RoomGroupType>().Selection.Set(groupType),
                        500);
                }
            }
        }

        /// <summary>
        /// Maps each property definition to a check on its edited value. Here there is only Name,
        /// which passes only when the value, cast to string, is neither null nor empty. A value
        /// that is not a string would throw on the cast.
        /// </summary>
        private Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(
            IItemPropertyMapper<RoomGroupType> mapper)
        {
            var rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();

            rules.Add(
                mapper.GetProperty(x => x.Name),
                model => !string.IsNullOrEmpty((string)model.Value));

            return rules;
        }

        /// <summary>
        /// Limits the group type dialog to Name and Description, in that order.
        /// </summary>
        private IDisplayablePropertiesGroupCollection DialogProperties(
            IItemPropertyMapper<RoomGroupType> mapper)
        {
            return
                DisplayablePropertiesGroupCollection.CreateFromDefinitions(
                    new IDisplayableAttributeDefinition[]
                    {
                        mapper.GetProperty(x => x.Name),
                        mapper.GetProperty(x => x.Description),
                    });
        }

        private void AddRoomGroup()
        {
            // The selected group type becomes the parent of the new group; when OnlyOrDefault
            // gives null, nothing is created.
            var groupType = Scope.For<RoomGroupType>().Selection.Get().OnlyOrDefault();

            if (groupType == null)
            {
                return;
            }

            var roomGroup = roomGroupService.Value.Create(string.Empty, groupType);
            var displayablePropertiesProvider = displayablePropertiesProviderFactory.GetFor(roomGroup);
            // On this path the properties provider is loaded with the new group before the dialog
            // is built, which the group type path does not do.
            displayablePropertiesProvider.Load(roomGroup);

            var dialog = new PropertyDialog();
            var viewModel = (PropertyDialogViewModel)dialog.DataContext;
            var dataProvider = new SimpleDialogDataProvider<RoomGroup>(
                roomGroup,
                displayablePropertiesProvider,
                DialogProperties,
                executer)
            {
                Title = Title
            };
            viewModel.Load(dataProvider, new PropertyValidator<RoomGroup>(ValidateRules));
            var messageBoxService = new WpfUtilWrapper();
            if (messageBoxService.ShowDialog(dialog, viewModel))
            {
                // This uses the same save pipeline as group types; on success the new group is
                // selected immediately.
                if (Scope.For<RoomGroup>().Add.Execute(new[] { roomGroup }, a => roomGroupService.Value.Save(a)))
                {
                    Scope.For<RoomGroup>().Selection.Set(roomGroup);
                }
            }
        }

        /// <summary>
        /// Applies the same required-Name rule as the RoomGroupType overload, here to RoomGroup
        /// properties.
        /// </summary>
        private Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>> ValidateRules(
            IItemPropertyMapper<RoomGroup> mapper)
        {
            var rules = new Dictionary<IDisplayablePropertyDefinition, Func<PropertyViewModel, bool>>();

            rules.Add(
                mapper.GetProperty(x => x.Name),
                viewModel => !string.IsNullOrEmpty((string)viewModel.Value));

            return rules;
        }

        private IDisplayablePropertiesGroupCollection DialogProperties(
            IItemPropertyMapper<RoomGroup> mapper)
        {
            // Name is forced to a plain text control, while Description keeps whatever control
            // type the mapper gives it.
            return
                DisplayablePropertiesGroupCollection.CreateFromDefinitions(
                    new IDisplayableAttributeDefinition[]
                    {
                        mapper.GetProperty(x => x.Name).AsControlType(ControlType.Text),
                        mapper.GetProperty(x => x.Description),
                    });
        }
    }
}
