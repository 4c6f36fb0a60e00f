/*
 * Tests the open-in-web command for a selected zone, with the link composer taken from a real
 * Ninject container whose only fake is the database preference service. The test moves the
 * selection and the preference through their states. It checks that the command is enabled only
 * with a linked room, a web address and read rights, and that the link it builds has the expected
 * path.
 */
using System.Net;
using AddIns.Frontend.WPF;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Configuration;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.IfcIntegration;
using Infrastructure.ORM;
using Infrastructure.Preferences;
using Integration.Concepts;
using Ninject;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Commands.Room;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Open the selected zone's room in the web client: 015's OpenRoomInWebCommand over the scope's external
    // selection as ZoneSelectionState publishes it, with the link built by the domain services' web URI composer as
    // the add-in's container binds it (044's default convention) from the database's web address preference.
    public class WebLinkTests
    {
        private readonly WebAddress preferences = new WebAddress();
        private readonly Mediator scope = new Mediator("ArchiCAD");
        private readonly IWebUriComposer composer;

        public WebLinkTests()
        {
            // The preference fake is bound as a constant, so the composer resolved here keeps
            // seeing this same object and its later Url change.
            var kernel = new StandardKernel();
            kernel.Bind<IDbPreferenceService>().ToConstant(preferences);
            kernel.Load(new DomainServicesNinjectModule());
            Infrastructure.OneAssemblyTypeDiscovery.BindByConvention(kernel, typeof(IWebUriComposer).Assembly);
            // Resolved once per test instance; every command built by Command shares it.
            composer = kernel.Get<IWebUriComposer>();
        }

        /// <summary>
        /// Builds a new command on each call, so one test can try different room rights against the
        /// same selection scope.
        /// </summary>
        private OpenRoomInWeb Command(PermissionLevel roomRights) =>
            new OpenRoomInWeb(scope, new HasAtLeastReadRoomPermission(new RoomSyncServiceTests.RoomUser(roomRights)), composer);

        /// <summary>
        /// Publishes a one-item external selection for zone-1. A null room gives a NotLinked item
        /// with no room; a room gives a Linked one.
        /// </summary>
        private void SelectZone(Room room) => scope.For<ExternalSelection>().Selection.Set(new ExternalSelection(
            new LinkedItemBase<AcZoneItem, Room> { State = room == null ? LinkedItemStates.NotLinked : LinkedItemStates.Linked, GaltenixItem = room, ExternalElement = new AcZoneItem(new ACElementInfo { Guid = "zone-1" }) }));

        [Fact]
        public void A_linked_zone_opens_its_room_once_the_database_names_the_web_client()
        {
            var command = Command(PermissionLevel.Read);
            SelectZone(new Room { Id = 12 });
            // Disabled although the zone is linked, because Url is still null and the preference
            // lookup falls back to its default.
            Assert.False(command.CanExecute(null));

            preferences.Url = "https://web.example/app";
            Assert.True(command.CanExecute(null));
            // The link is the address preference followed by the database name galtenix, the
            // project id 7 and the room id 12. It is decoded first so the check does not depend on
            // how the composer escapes it.
            Assert.Equal("https://web.example/app/galtenix/7/#/rooms/room/12/properties", WebUtility.UrlDecode(command.Link));

            SelectZone(null);
            // An unlinked zone disables the command even with the address set.
            Assert.False(command.CanExecute(null));

            SelectZone(new Room { Id = 12 });
            // A linked room and an address are not enough when the user has no rights on the room.
            Assert.False(Command(PermissionLevel.None).CanExecute(null));
        }

        private sealed class OpenRoomInWeb : OpenRoomInWebCommand
        {
            public OpenRoomInWeb(Mediator scope, HasAtLeastReadRoomPermission permission, IWebUriComposer composer)
                : base(scope, permission, new Project(), composer)
            {
            }

            /// <summary>
            /// Exposes the base command's LastUri; the test reads it after calling CanExecute
            /// alone, without running the command.
            /// </summary>
            public string Link => LastUri;
        }

        private sealed class Project : IProject
        {
            /// <summary>
            /// This id is the 7 in the expected link.
            /// </summary>
            public string Id => "7";
            public string Name => "Test project";
            public string DatabaseName => "galtenix";
            public string ServerName => "localhost";
            public string Constructor => "Test";
        }

        private sealed class WebAddress : IDbPreferenceService
        {
            public string Url;

            /// <summary>
            /// Answers only the web address key, and only once Url is set; any other key, or a null
            /// Url, gives back the caller's default.
            /// </summary>
            public object GetDatabasePreference(string key, object defaultValue) => key == "galtenix-web-url" && Url != null ? Url : defaultValue;
        }
    }
}
