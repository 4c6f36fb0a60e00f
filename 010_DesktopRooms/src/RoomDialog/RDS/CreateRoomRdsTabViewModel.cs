/*
 * Offers four ways to create an RDS for a room: unique, from a standard template, derived, or
 * copied. Each button wraps a command from the command factory. The button enables itself by that
 * command's CanExecute and, when run, executes the command and then fires Created with the current
 * room. Load stores the room and re-queries all four enable states. The tab holds nothing to save
 * and never reports changes.
 */
using System.Windows.Input;
using Desktop.Common.Commands;
using Desktop.Rooms.RDS.Commands;
using Domain;
using Frontend.Infrastructure.Commands;
using Languages;

namespace Desktop.Rooms.RoomDialog.RDS
{
    public class CreateRoomRdsTabViewModel : RoomRdsTabViewModelBase<Room>
    {
        private readonly IUserPermission userPermission;

        public CreateRoomRdsTabViewModel(IUserPermission userPermission, ICommandFactory commandFactory)
        {
            // The four commands are created once per view model and captured by the button
            // commands below, which forward both Execute and CanExecute to them.
            var uniqueCommand = commandFactory.Create<CreateUniqueRDSCommand>();
            var standardCommand = commandFactory.Create<CreateStandardRDSCommand>();
            var derivedCommand = commandFactory.Create<CreateDerivedRDSCommand>();
            var copiedCommand = commandFactory.Create<CreateCopiedRDSCommand>();

            this.userPermission = userPermission;


            CreateUniqueCommand = new DelegateCommand(
                (o) =>
                    {
                        RunRDSStransition(uniqueCommand);
                    }, o => uniqueCommand.CanExecute(o));

            CreateFromTemplateCommand = new DelegateCommand(
                (o) =>
                    {
                        RunRDSStransition(standardCommand);
                    }, o => standardCommand.CanExecute(o));

            CreateDerivedCommand = new DelegateCommand(
                (o) =>
                    {
                        RunRDSStransition(derivedCommand);
                    }, o => derivedCommand.CanExecute(o));

            CreateCopiedCommand = new DelegateCommand(
                (o) =>
                    {
                        RunRDSStransition(copiedCommand);
                    }, o => copiedCommand.CanExecute(o));

            // All four buttons share one base icon; they are told apart only by their overlay icon
            // names.
            CreateUniqueIconName = CreateFromTemplateIconName = CreateCopiedIconName = CreateDerivedIconName = "RdsIcon";
        }


        /// <summary>
        /// Read-only means rights above Limited (the last level that may create a sheet), so the
        /// comparison relies on the order of the permission levels.
        /// </summary>
        public bool IsReadOnly => this.userPermission.RoomRights > PermissionLevel.Limited;

        public DelegateCommand CreateUniqueCommand { get; }

        /// <summary>
        /// The texts are read from the language table on every access, so bindings receive the
        /// current localized strings.
        /// </summary>
        public string CreateUniqueText => Language.GetLang("LANG_CREATE_UNIQUE_RFP");

        public string CreateUniqueHelpText => Language.GetLang("LANG_CREATE_UNIQUE_RFP_LONG");

        public string CreateUniqueIconName { get; }

        public string CreateUniqueOverlayIconName => "UniqueIcon";

        public DelegateCommand CreateFromTemplateCommand { get; }

        public string CreateFromTemplateText => Language.GetLang("LANG_CREATE_STANDARD_RFP");

        public string CreateFromTemplateHelpText => Language.GetLang("LANG_CREATE_STANDARD_RFP_LONG");

        public string CreateFromTemplateIconName { get; }

        public string CreateFromTemplateOverlayIconName => "FromTemplateIcon";

        public DelegateCommand CreateDerivedCommand { get; }

        public string CreateDerivedText => Language.GetLang("LANG_CREATE_DERIVED_RFP");

        public string CreateDerivedHelpText => Language.GetLang("LANG_CREATE_DERIVED_RFP_LONG");

        public string CreateDerivedIconName { get; }

        public string CreateDerivedOverlayIconName => "DerivedIcon";

        public DelegateCommand CreateCopiedCommand { get; }

        public string CreateCopiedText => Language.GetLang("LANG_CREATE_COPIED_RFP");

        public string CreateCopiedHelpText => Language.GetLang("LANG_CREATE_COPIED_RFP_LONG");

        public string CreateCopiedIconName { get; }

        public string CreateCopiedOverlayIconName => "CopyFromIcon";

        public string Title => Language.GetLang("LANG_RDS_NOT_CREATED_TEXT");


        /// <summary>
        /// Raising CanExecuteChanged after setting Room lets bound buttons re-evaluate each create
        /// command against the new room.
        /// </summary>
        public override void Load(Room room)
        {
            this.Room = room;
            CreateUniqueCommand.RaiseCanExecuteChanged();
            CreateFromTemplateCommand.RaiseCanExecuteChanged();
            CreateDerivedCommand.RaiseCanExecuteChanged();
            CreateCopiedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creation takes effect immediately through the commands, so there is no pending state to
        /// save here.
        /// </summary>
        public override void Save()
        {
        }

        public override bool HasChanges() { return false; }

        /// <summary>
        /// Each command is executed with a null parameter. Created then fires with Room, and
        /// CreateOrShowRoomRdsTabViewModel reloads its children from it.
        /// </summary>
        private void RunRDSStransition(ICommand command)
        {
            command.Execute(null);
            Created.Fire(Room);
        }
    }
}
