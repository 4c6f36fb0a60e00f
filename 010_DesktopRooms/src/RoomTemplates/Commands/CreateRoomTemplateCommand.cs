/*
 * Creates a new room template of the type currently chosen in the type selector. It picks a dialog
 * title and decides whether the program area row is shown. It presets the template's type fields,
 * then loads a property dialog with a data provider and a validator. When the user confirms, it
 * saves the template through the scope's Add pipeline. After a successful save, the template pane
 * gets focus and the new template is selected.
 */
using System;
using Desktop.Rooms.PropertyPane;
using Desktop.Rooms.RoomTemplateList;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Dialogs;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Desktop.Common.Commands;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Common.Property;
using Frontend.Infrastructure;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CreateRoomTemplateCommand : DesktopCommand
    {
        private readonly ISqlExecuterWithParams executer;
        private readonly RoomTemplateDisplayablePropertiesProvider provider;
        private readonly IRoomTemplateTypeSelector roomTemplateTypeSelection;
        private readonly IUserPermission userPermission;

        public CreateRoomTemplateCommand(Mediator scope, IUserPermission userPermission, ISqlExecuterWithParams executer, IRoomTemplateTypeSelector roomTemplateTypeSelection, RoomTemplateDisplayablePropertiesProvider provider) : base(scope)
        {
            this.executer = executer;
            this.provider = provider;
            this.roomTemplateTypeSelection = roomTemplateTypeSelection;
            this.userPermission = userPermission;
        }

        public override string Title => Language.GetLang("LANG_NEW_TEMPLATE");

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var title = DetermineTitle();
            var showProperties = DetermineShowPropertiesForNewRoomTemplate();

            // The dialog's DataContext is cast directly to PropertyDialogViewModel, so the dialog
            // has to provide that view model.
            var propertyDialog = new PropertyDialog {Title = title};
            var model = (PropertyDialogViewModel) propertyDialog.DataContext;

            var roomTemplate = new RoomTemplate();
            // The type fields are set before the provider loads the template. For None or unknown
            // selections ConfigureRoomTemplate throws here, before any dialog is shown.
            ConfigureRoomTemplate(roomTemplate);

            var mapper = LegacyItemPropertyMapperFactory.Create<RoomTemplate>();

            provider.Load(roomTemplate);
            model.Load(new NewRoomTemplateDialogDataProvider(roomTemplate, provider, executer, showProperties) {Title = title}, new RoomTemplatePropertyDialogValidator(mapper));

            // On cancel the template exists only in memory and nothing is saved.
            if (!new WpfUtilWrapper().ShowDialog(propertyDialog, model)) return;

            var persister = new DbItemPersisterBase<RoomTemplate>(new RoomTemplateMapper(), executer);
            // Focus and selection change only when Add reports that the save succeeded.
            if (Scope.For<RoomTemplate>().Add.Execute(new[] {roomTemplate}, r => persister.Save(r)))
            {
                Scope.Focus.Set(Mediator.GetPaneViewModelType(typeof(RoomTemplate)), typeof(RoomTemplate));
                Scope.For<RoomTemplate>().Selection.Set(roomTemplate);
            }
        }

        /// <summary>
        /// Values without a case, including None, give an empty title. ConfigureRoomTemplate later
        /// throws for those same values.
        /// </summary>
        private string DetermineTitle()
        {
            switch (roomTemplateTypeSelection.RoomTemplateTypeSelection)
            {
                case ShowType.StandardRoom:
                    return Language.GetLang("LANG_ADD_STANDARD_ROOM");
                case ShowType.RdsTemplate:
                    return Language.GetLang("LANG_ADD_RDS_TEMPLATE");
                case ShowType.EquipmentTemplate:
                    return Language.GetLang("LANG_ADD_EQUIPMENTTEMPLATE");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only RDS and equipment templates hide the program area row; standard rooms and any other
        /// value show it.
        /// </summary>
        private bool DetermineShowPropertiesForNewRoomTemplate()
        {
            switch (roomTemplateTypeSelection.RoomTemplateTypeSelection)
            {
                case ShowType.StandardRoom:
                    return true;
                case ShowType.RdsTemplate:
                case ShowType.EquipmentTemplate:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Equipment templates are marked "E" and take the id of the selected equipment list type.
        /// RDS templates are marked "R". Standard rooms keep the template's default type.
        /// </summary>
        private void ConfigureRoomTemplate(RoomTemplate roomTemplate)
        {
            var roomTemplateType = roomTemplateTypeSelection.RoomTemplateTypeSelection;
            switch (roomTemplateType)
            {
                case ShowType.EquipmentTemplate:
                    roomTemplate.TemplateType = "E";
                    roomTemplate.EquipmentListTypeId = roomTemplateTypeSelection.EquipmentListType.Value.Id;
                    break;
                case ShowType.RdsTemplate:
                    roomTemplate.TemplateType = "R";
                    break;
                case ShowType.None:
                    throw new NotSupportedException("Not supported");
                case ShowType.StandardRoom:
                    break;
                default:
                    throw new InvalidOperationException($"Unknonw ShowTupe value {roomTemplateType}");
            }
        }
    }
}
