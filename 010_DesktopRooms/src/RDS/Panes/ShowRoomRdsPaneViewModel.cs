/*
 * Shows the RDS of the loaded rooms through an injected RoomRdsViewModel and lets the user save it
 * or open the room template it comes from. Load replaces Rooms and calls Reload. Reload hands
 * asyncHelper a work step, which loads the RDS view model and, for exactly one room, its RDS
 * status, and a completion step. The completion step refreshes the view, raises notifications for
 * each derived property and re-queries the open-template command. Save, HasChanges and SaveCommand
 * all delegate to RoomRdsViewModel, and Message, ShowMessage and IsSaveButtonEnabled are
 * recomputed from Rooms on each read.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Events;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Rooms.RDS.Panes
{
  public class ShowRoomRdsPaneViewModel : RoomRdsPaneViewModelBase
  {
    private readonly Mediator scope;
    private readonly DbItemBuilder<RoomTemplate> roomTemplateBuilder;
    private readonly IAsyncHelper asyncHelper;
    private readonly IRoomService roomService;
    private readonly IUserPermission user;

    public ShowRoomRdsPaneViewModel(Mediator scope, DbItemBuilder<RoomTemplate> roomTemplateBuilder, RoomRdsViewModel roomRdsViewModel, IAsyncHelper asyncHelper, IRoomService roomService, Domain.IUserPermission user)
    {
      this.scope = scope;
      this.roomTemplateBuilder = roomTemplateBuilder;
      this.asyncHelper = asyncHelper;
      this.roomService = roomService;
      this.user = user;

      this.RoomRdsViewModel = roomRdsViewModel;
      // A filter change on the RDS view model only refreshes its view.
      this.RoomRdsViewModel.CurrentRdsViewFilterChanged += () => this.RoomRdsViewModel.RefreshView();
      // Starts as an empty list so the computed properties below can be read before Load runs.
      Rooms = new List<Room>();

      SaveCommand = new DelegateCommand(o => SaveVOItems());
      // Enabled only while IsDerivedOrFromStandardTemplate holds; Reload re-queries it when it
      // finishes.
      OpenRoomTemplateCommand = new DelegateCommand(OpenRoomTemplate, o => IsDerivedOrFromStandardTemplate);
    }

    public DelegateCommand OpenRoomTemplateCommand { get; }
    public RoomRdsViewModel RoomRdsViewModel { get; }
    public string RDSStatus { get; set; }

    public bool IsDerivedOrFromStandardTemplate
    {
      get
      {
        // True only for exactly one room whose RdsType is Derived or FromTemplate; for example,
        // two derived rooms give false.
        return Rooms.Count == 1
          && (Rooms.First().RdsType == Domain.RDSStatus.Derived
          || Rooms.First().RdsType == Domain.RDSStatus.FromTemplate);
      }
    }
    public DelegateCommand SaveCommand { get; }

    public string Message
    {
      get
      {
        // The checks run in order, so a from-template room under limited rights takes precedence
        // over rooms without RDS. With neither, the empty string hides the message through
        // ShowMessage.
        if (Rooms.Any(r => r.RdsType == Domain.RDSStatus.FromTemplate)
          && user.RoomRights.HasLimitedPermission())
          return Language.GetLang("LANG_SELECTED_ROOMS_HAVE_RDS_FROM_TEMPLATE");
        if (Rooms.Any(room => room.RdsType == Domain.RDSStatus.No))
          return Language.GetLang("LANG_SOME_OF_SELECTED_ROOMS_DO_NOT_HAVE_RDS");
        return string.Empty;
      }
    }

    public bool ShowMessage
    {
      get
      {
        return !string.IsNullOrEmpty(Message);
      }
    }

    public bool IsSaveButtonEnabled
    {
      get
      {
        if (RoomRdsViewModel.IsReadOnly)
          return false;

        // Requires at least one loaded room and no room with a from-template RDS; for example, an
        // empty selection disables saving.
        return Rooms.Any() && Rooms.All(room => room.RdsType != Domain.RDSStatus.FromTemplate);
      }
    }

    public override void Load(IEnumerable<Room> rooms)
    {
      Rooms = rooms.ToList();
      Reload();
    }

    public override void Save()
    {
      RoomRdsViewModel.Save();
    }

    public override bool HasChanges()
    {
      return RoomRdsViewModel.HasUnsavedChanges();
    }

    private void SaveVOItems()
    {
      RoomRdsViewModel.Save();
    }

    private void OpenRoomTemplate(object args)
    {
      // Uses the first room only; with no rooms nothing happens.
      var room = Rooms.FirstOrDefault();
      if (room != null)
      {
        var template = roomTemplateBuilder.GetItem(room.RdsTemplateId);
        // Publishes a dialog request for the template on the RDS tab, reloads this pane, then runs
        // the Room edit command from the mediator scope with a predicate that accepts any room.
        Messenger.GlobalMessenger.Publish(new RequestRoomDialog<RoomTemplate>(template, null, RoomDialogTabType.RDS));
        Reload();
        scope.For<Room>().Edit.Execute(room, r => true);
      }
    }

    private void Reload()
    {
      asyncHelper.Async(null, () =>
      {
        RoomRdsViewModel.Load();
        // The status is fetched only for a single room; any other count clears it.
        RDSStatus = Rooms.Count == 1 ? roomService.ReloadRDSStatus(Rooms.First()) : string.Empty;
      },
      () =>
      {
        // Runs in the completion step so the bindings read the values produced by the work step.
        RoomRdsViewModel.RefreshView();
        Notify(() => ShowMessage);
        Notify(() => Message);
        Notify(() => RDSStatus);
        Notify(() => IsSaveButtonEnabled);
        Notify(() => IsDerivedOrFromStandardTemplate);
        OpenRoomTemplateCommand.RaiseCanExecuteChanged();
      });
    }
  }
}
