extern alias client;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Desktop.Common.Uri;
using Desktop.Common.Wcf;
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Notification;
using Xunit;

namespace Galtenix.Tests.Client
{
    /// <summary>
    /// The client's jobs whose logic runs without a window (the client's App, GaltenixAppControl and
    /// GlobalEventListener hold WPF types Mono can't load; they are joined here as they join the parts).
    /// </summary>
    public class ClientJobTests
    {
        private static readonly Assembly ClientAssembly = typeof(client::Galtenix.Client.WCF.WcfServiceProvider).Assembly;

        // The start's updater (App.InitializeUpdateManager) is on when asked for, and its background update
        // run reads the update location's RELEASES list and reports the newest release above the installed one
        // (the install folder's packages\RELEASES) to the status query; the run fetches that release's package into
        // the install folder's packages, unpacks it as the version's app folder and records it, so the next check
        // finds nothing newer. (BeginCheckForUpdates, which starts that
        // run, first reads the install folder's access rules: Mono has none, PlatformNotSupportedException; the
        // run is started here.)
        [Fact]
        public void The_update_run_reports_the_newer_release_the_update_location_lists()
        {
            var location = Path.Combine(Path.GetTempPath(), "galtenix-updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(location, "galteNix", "packages"));
            System.IO.File.WriteAllText(Path.Combine(location, "RELEASES"), "0A1B galteNix-1.4.0-full.nupkg 100\n0A1C galteNix-1.5.2-full.nupkg 100\n");
            using (var package = new Ionic.Zip.ZipFile())
            {
                package.AddEntry("lib/net45/galteNix.exe", "version 1.5.2");
                package.Save(Path.Combine(location, "galteNix-1.5.2-full.nupkg"));
            }
            System.IO.File.WriteAllText(Path.Combine(location, "galteNix", "packages", "RELEASES"), "0A1B galteNix-1.4.0-full.nupkg 100\n");
            var updaterType = ClientAssembly.GetType("Galtenix.Client.AppUpdater", true);
            var queryType = ClientAssembly.GetType("Galtenix.Client.AppUpdateQueryUpdateStatusEvent", true);
            var updater = (IDisposable)Activator.CreateInstance(updaterType, new object[] { new[] { "galteNix.exe", "-autoupdate" } });
            try
            {
                Assert.True((bool)updaterType.GetProperty("Enabled").GetValue(updater));
                updaterType.GetMethod("HandleSquirrelEventsAndExit").Invoke(updater, null);
                var run = (Task<Squirrel.ReleaseEntry>)updaterType.GetMethod("DoUpdateAppAsync", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(updater, new object[] { new Squirrel.UpdateManager(location, "galteNix", location) });
                Assert.Equal(new Version(1, 5, 2), run.Result.Version);

                var query = Activator.CreateInstance(queryType);
                typeof(IMessenger).GetMethod("Publish").MakeGenericMethod(queryType).Invoke(Messenger.GlobalMessenger, new[] { query });
                Assert.False((bool)queryType.GetProperty("UpdateInProgress").GetValue(query));
                Assert.Equal("NewVersionAvailable", queryType.GetProperty("Status").GetValue(query).ToString());
                Assert.Equal("1.5.2", queryType.GetProperty("UpdateResult").GetValue(query));
                Assert.True(System.IO.File.Exists(Path.Combine(location, "galteNix", "packages", "galteNix-1.5.2-full.nupkg")));
                Assert.Equal("version 1.5.2", System.IO.File.ReadAllText(Path.Combine(location, "galteNix", "app-1.5.2", "galteNix.exe")));
                Assert.Empty(new Squirrel.UpdateManager(location, "galteNix", location).CheckForUpdate().Result.ReleasesToApply);
            }
            finally
            {
                updater.Dispose();
                Directory.Delete(location, true);
            }
        }

        // A CAD program's request reaches the client's service (WcfServiceProvider.LaunchUri), goes as a
        // link to the link handler the client subscribes, and the answer tells whether the link was read,
        // why not, and which client process answered.
        [Fact]
        public void A_CAD_request_with_a_link_the_client_cannot_read_is_refused_with_the_reason()
        {
            var handler = new UriActivationHandler(null, null);
            Action<UriActivationEvent> subscription = handler.HandleUriActivation;
            Messenger.GlobalMessenger.SubscribeTo(subscription);
            try
            {
                var result = client::Galtenix.Client.WCF.WcfServiceProvider.GetInstance().LaunchUri("nosuchperspective/room/id/5");

                Assert.False(result.IsSuccessful);
                Assert.Equal(global::Languages.Language.GetLang("LANG_URI_NOT_VALID"), result.ErrMsg);
                Assert.Equal(Process.GetCurrentProcess().Id, result.ProcessId);
            }
            finally
            {
                Messenger.GlobalMessenger.UnsubscribeFrom<UriActivationEvent>(handler);
            }
        }

        // "Show in Revit" is offered for saved rooms while a Revit instance runs in this session
        // (the named-pipe client's process lookup); a process named Revit stands in for it. (Running it
        // calls Revit over a named pipe and tells the outcome in a WPF message box, which Mono can't show.)
        [Fact]
        public void Show_in_Revit_is_offered_for_saved_rooms_while_Revit_runs()
        {
            var scope = new Mediator("rooms");
            var command = new ShowRoomInRevitCommand(scope, new DbToRevitWcfClient());
            scope.For<Room>().Selection.Set(new[] { new Room { Id = 10, IsNew = false } });
            Assert.False(command.CanExecute(null));

            var revit = Path.Combine(Path.GetTempPath(), "w13client-cad", "Revit");
            Directory.CreateDirectory(Path.GetDirectoryName(revit));
            System.IO.File.Copy("/bin/sleep", revit, true);
            using (var process = Process.Start(new ProcessStartInfo(revit, "60") { UseShellExecute = false }))
            {
                try
                {
                    Thread.Sleep(500);
                    Assert.True(command.CanExecute(null));
                    scope.For<Room>().Selection.Set(new[] { new Room { Id = 10, IsNew = false }, new Room() });
                    Assert.False(command.CanExecute(null));
                }
                finally
                {
                    process.Kill();
                }
            }
        }

        // The rooms perspective's bulk import of room documents asks the client for its import dialog (the
        // client's AppControllerEventListener starts RoomDocumentImporterDialogStarter on this request; its VO
        // dialog and the project can't run here), then has the room lists refreshed; only users who may write
        // rooms get the command.
        [Fact]
        public void Room_document_import_asks_for_the_import_dialog_then_refreshes_the_rooms()
        {
            var events = new System.Collections.Generic.List<string>();
            Action<global::Desktop.Common.Events.RequestImportRoomDocumentDialog> onImport = e => events.Add("import dialog");
            Action<global::Desktop.Common.Events.RefreshRoomsEvent> onRefresh = e => events.Add("refresh rooms");
            Messenger.GlobalMessenger.SubscribeTo(onImport);
            Messenger.GlobalMessenger.SubscribeTo(onRefresh);
            User UserWithRoomRights(int roomRights) => new User("planner", 1, roomRights, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(), null, null);
            var scope = new Mediator("rooms");

            Assert.False(new RoomImportDocumentsCommand(scope, UserWithRoomRights(2)).CanExecute(null));
            var command = new RoomImportDocumentsCommand(scope, UserWithRoomRights(1));
            Assert.True(command.CanExecute(null));
            command.Execute(null);

            Assert.Equal(new[] { "import dialog", "refresh rooms" }, events);
            GC.KeepAlive(onImport);
            GC.KeepAlive(onRefresh);
        }
    }
}
