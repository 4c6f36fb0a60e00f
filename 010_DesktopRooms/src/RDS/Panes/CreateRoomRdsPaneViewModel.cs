/*
 * Offers four RDS creation actions (unique, from template, derived, copied), each wrapping a
 * command from the injected factory. Load stores the rooms and makes bound controls re-check
 * whether each action is enabled. Running an action executes the wrapped command and then fires
 * Created with the stored rooms. Save and HasChanges do nothing, since this pane holds no edits.
 * IsReadOnly reads the user's room rights on every access.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Commands;
using Desktop.Rooms.RDS.Commands;
using Domain;
using Frontend.Infrastructure.Commands;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.RDS.Panes
{
  public class CreateRoomRdsPaneViewModel : RoomRdsPaneViewModelBase
  {
    private readonly IUserPermission userPermission;
    /// <summary>
    /// Set only by Load and null until Load runs; RunRDSStransition passes it to Created as it
    /// stands.
    /// </summary>
    private IList<Room> rooms;

    public CreateRoomRdsPaneViewModel(Domain.IUserPermission userPermission, ICommandFactory commandFactory)
    {
      // Each factory-built command is captured by the DelegateCommand closures below. The
      // wrapper's CanExecute forwards its parameter to that command, while Execute always runs it
      // with null.
      var uniqueCommand = commandFactory.Create<CreateUniqueRDSCommand>();
      var standardCommand = commandFactory.Create<CreateStandardRDSCommand>();
      var derivedCommand = commandFactory.Create<CreateDerivedRDSCommand>();
      var copiedCommand = commandFactory.Create<CreateCopiedRDSCommand>();

      this.userPermission = userPermission;

      CreateUniqueCommand = new DelegateCommand(o => RunRDSStransition(uniqueCommand), o => uniqueCommand.CanExecute(o));
      CreateFromTemplateCommand = new DelegateCommand(o => RunRDSStransition(standardCommand), o => standardCommand.CanExecute(o));
      CreateDerivedCommand = new DelegateCommand(o => RunRDSStransition(derivedCommand), o => derivedCommand.CanExecute(o));
      CreateCopiedCommand = new DelegateCommand(o => RunRDSStransition(copiedCommand), o => copiedCommand.CanExecute(o));

      // All four main icons share one name, so only the overlay icon properties tell the actions
      // apart.
      CreateUniqueIconName = CreateFromTemplateIconName = CreateCopiedIconName = CreateDerivedIconName = "RdsIcon";
    }

    /// <summary>
    /// Indicates whether the current user has only read-only rights on rooms.
    /// </summary>
    public bool IsReadOnly
    {
      // Read from the permission on each access; no change notification is raised for it.
      get { return userPermission.RoomRights.IsReadOnly(); }
    }

    public string RDSStatus { get; set; }

    public DelegateCommand CreateUniqueCommand { get; }
    public string CreateUniqueText { get { return Language.GetLang("LANG_CREATE_UNIQUE_RFP"); } }
    public string CreateUniqueHelpText { get { return Language.GetLang("LANG_CREATE_UNIQUE_RFP_LONG"); } }
    public string CreateUniqueIconName { get; }
    public string CreateUniqueOverlayIconName { get { return "UniqueIcon"; } }
    public DelegateCommand CreateFromTemplateCommand { get; }
    public string CreateFromTemplateText { get { return Language.GetLang("LANG_CREATE_STANDARD_RFP"); } }
    public string CreateFromTemplateHelpText { get { return Language.GetLang("LANG_CREATE_STANDARD_RFP_LONG"); } }
    public string CreateFromTemplateIconName { get; }
    public string CreateFromTemplateOverlayIconName { get { return "FromTemplateIcon"; } }
    public DelegateCommand CreateDerivedCommand { get; }
    public string CreateDerivedText { get { return Language.GetLang("LANG_CREATE_DERIVED_RFP"); } }
    public string CreateDerivedHelpText { get { return Language.GetLang("LANG_CREATE_DERIVED_RFP_LONG"); } }
    public string CreateDerivedIconName { get; }
    public string CreateDerivedOverlayIconName { get { return "DerivedIcon"; } }
    public DelegateCommand CreateCopiedCommand { get; }
    public string CreateCopiedText { get { return Language.GetLang("LANG_CREATE_COPIED_RFP"); } }
    public string CreateCopiedHelpText { get { return Language.GetLang("LANG_CREATE_COPIED_RFP_LONG"); } }
    public string CreateCopiedIconName { get; }
    public string CreateCopiedOverlayIconName { get { return "CopyFromIcon"; } }

    public string Title { get { return Language.GetLang("LANG_RDS_NOT_CREATED_TEXT"); } }

    public override void Load(IEnumerable<Room> rooms)
    {
      this.rooms = rooms.AsList();
      // Raising CanExecuteChanged on all four commands makes bound buttons re-query the wrapped
      // commands after the room list changes.
      CreateUniqueCommand.RaiseCanExecuteChanged();
      CreateFromTemplateCommand.RaiseCanExecuteChanged();
      CreateDerivedCommand.RaiseCanExecuteChanged();
      CreateCopiedCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// There are no pending edits in this pane, so Save is empty and HasChanges always reports
    /// false.
    /// </summary>
    public override void Save()
    {
    }

    public override bool HasChanges()
    {
      return false;
    }

    private void RunRDSStransition(ICommand command)
    {
      // The command runs first, then Created fires with the rooms from the last Load. Listeners
      // therefore get the same room list the action was enabled for.
      command.Execute(null);
      Created.Fire(rooms);
    }
  }
}
