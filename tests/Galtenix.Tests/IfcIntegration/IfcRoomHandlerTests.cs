/*
 * Runs the room handler on a TableStore of spaces and on rooms saved through the domain kernel,
 * then syncs the linked pairs. Each test saves its rooms on the one level the constructor creates
 * and adds spaces with Space. The handler is built with a store factory that both the handler and
 * its attribute manager call. The configuration keys on the room's Number against the space's
 * Name, reads LongName into the room's Name and writes Description out to the space. Results are
 * read back from the room table with Column and from the store's Writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Ifc;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Ifc;
using Integration.Ifc.Room;
using Xunit;

namespace Galtenix.Tests.IfcIntegration
{
    // The spaces of an open model (the IFC object store, here the Ifc tests' table
    // store) read by 049's room handler, matched to register rooms on the configured key and synced
    // both ways by SyncService; the rooms saved in PostgreSQL.
    public class IfcRoomHandlerTests : IDisposable
    {
        private readonly DomainServiceKernel domain = new DomainServiceKernel();
        private readonly DbItemMapper<Room> mapper = (DbItemMapper<Room>)DbItemMapperManager.GetInstance<Room>();
        private readonly RoomLevel floor;
        private readonly TableStore model = new TableStore();
        private readonly IAttributeConfiguration configuration;

        public IfcRoomHandlerTests()
        {
            // Every room the tests save points at this level.
            floor = domain.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
            // Three directions: Number is the key, LongName flows into Name, and Description flows
            // out to the model.
            configuration = new RuntimeAttributeConfiguration("Rooms", new[]
            {
                Element(AttributeConfigurationElementDirection.Key, IfcConfigKey.ToKey("Name"), x => x.Number),
                Element(AttributeConfigurationElementDirection.ToGaltenix, IfcConfigKey.ToKey("LongName"), x => x.Name),
                Element(AttributeConfigurationElementDirection.ToExternalApplication, IfcConfigKey.ToKey("Description"), x => x.Description),
            });
        }

        public void Dispose() => domain.Dispose();


        private AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string key, System.Linq.Expressions.Expression<Func<Room, object>> property)
        {
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(key, key, "Attributes") };
            // The room property picked by the lambda is tied to the element under the same key.
            var definition = mapper.GetProperty(property);
            element.SetGaltenixAttributeDefinition(definition, key, null, definition.StringId);
            return element;
        }

        private void Space(long id, string number, string longName)
        {
            // Every attribute column of the class, as the store's rows hold them.
            var values = new Dictionary<string, object> { ["GlobalId"] = "space" + id, ["Name"] = number, ["LongName"] = longName };
            // The columns are the properties that IfcSpace declares beyond Instance; all but
            // GlobalId, Name and LongName hold null, so Description starts empty.
            model.Add(id, "IfcSpace", typeof(global::Ifc.Base.IfcClasses.IfcSpace).GetProperties().Where(p => p.DeclaringType != typeof(global::Ifc.Base.Instance))
                .Select(p => (p.Name, values.TryGetValue(p.Name, out var value) ? value : null)).ToArray());
        }

        /// <summary>
        /// The same store factory goes to the handler and to the attribute manager, so a failing
        /// factory affects both.
        /// </summary>
        private IfcRoomHandler Handler(Func<global::Ifc.Base.IIfcObjectStore> store, Failures failures) => new IfcRoomHandler(failures, new RoomConfigurationOnly(configuration),
            store, new NoPreferences(), new MetricUnits(), new RoomSyncServiceTests.RoomUser(PermissionLevel.Write), domain.Get<ISqlExecuter>(),
            new IfcExternalRoomAttributeManager(store), null, domain.Get<IRoomLevelService>());

        /// <summary>
        /// Reads one column of one saved room straight from the room table, not from the saved
        /// object.
        /// </summary>
        private object Column(string column, int id) => domain.Scalar($"SELECT {column} FROM room WHERE id = {id}");

        [Fact]
        public void Model_spaces_are_matched_to_rooms_and_synced_both_ways()
        {
            // Office matches space 1 on number 1.01 and has a Description to send out.
            var office = domain.Save(new Room { RoomLevelId = floor.Id, Number = "1.01", Name = "Office", Description = "South wing", DesignedArea = 12.5m });
            // The planned room, 1.03, has no space.
            var planned = domain.Save(new Room { RoomLevelId = floor.Id, Number = "1.03", Name = "Lab", DesignedArea = 20m });
            Space(1, "1.01", "Open office");
            // Space 1.02 has no room.
            Space(2, "1.02", "Store room");
            var failures = new Failures();
            var handler = Handler(() => model, failures);

            // Only the register's rooms are passed in; the spaces come from the store.
            var match = handler.GetMatchResult(new[] { office, planned });
            Assert.Empty(failures.Seen);

            var link = Assert.Single(match.Linked);
            Assert.Same(office, link.GaltenixItem);
            Assert.Equal("Store room", ((IfcRoom)Assert.Single(match.OnlyExternalApplication)).Name);
            Assert.Same(planned, Assert.Single(match.OnlyGaltenix));

            // The manager uses the same configuration, so the sync follows the element directions
            // set in the constructor.
            var manager = new Integration.Desktop.SyncManager<IExternalRoom, Room>(configuration, new RoomSyncServiceTests.RoomUser(PermissionLevel.Write), domain.Get<ISqlExecuter>(), null, "IFC");
            // The options ask for updates from the model; the assertions show that both the
            // inbound name and the outbound description were applied.
            new SyncService(new SyncOptions { UpdateGaltenixFromIfc = true }, match.Linked, manager).Sync(new Steps());

            // The LongName "Open office" replaced the room's name "Office" in the database.
            Assert.Equal("Open office", Column("name", office.Id));
            // The description reached the space as a recorded write, since the store changes no
            // table.
            Assert.Contains("set #1.Description=South wing", model.Writes);
        }

        [Fact]
        public void A_model_that_cannot_be_read_goes_to_the_exception_handler_and_matches_nothing()
        {
            var office = domain.Save(new Room { RoomLevelId = floor.Id, Number = "1.01", Name = "Office" });
            var failures = new Failures();
            // The factory throws on every call.
            var handler = Handler(() => throw new InvalidOperationException("Unable to load model"), failures);

            var match = handler.GetMatchResult(new[] { office });

            // With no spaces read, the room has nothing to link to and lands on the register side
            // only.
            Assert.Empty(match.Linked);
            Assert.Same(office, Assert.Single(match.OnlyGaltenix));
            Assert.Equal("Unable to load model", Assert.Single(failures.Seen).Message);
        }

        private sealed class Failures : IExternalDataSourceExceptionHandler
        {
            public readonly List<Exception> Seen = new List<Exception>();
            public bool HandleException(Exception exception)
            {
                Seen.Add(exception);
                // Returning true reports the exception as handled.
                return true;
            }
        }

        /// <summary>
        /// Only the room configuration is provided; asking for any other configuration throws, so
        /// the test fails if the handler reaches for one.
        /// </summary>
        private sealed class RoomConfigurationOnly : IIfcConfigurationProvider
        {
            private readonly IAttributeConfiguration rooms;
            public RoomConfigurationOnly(IAttributeConfiguration rooms) => this.rooms = rooms;
            public IAttributeConfiguration GetRoomConfiguration() => rooms;
            public IHaveArticleConfiguration GetArticleConfiguration() => throw new NotSupportedException();
            public IAttributeConfiguration GetSystemConfiguration() => throw new NotSupportedException();
            public IAttributeConfiguration GetOccurrenceConfiguration() => throw new NotSupportedException();
        }

        private sealed class NoPreferences : IUserPreferenceService
        {
            /// <summary>
            /// Every read returns the caller's default, and every write throws.
            /// </summary>
            public object GetPreference(string key, object defaultValue) => defaultValue;
            public object GetUserPreference(string key, object defaultValue) => defaultValue;
            public void SetUserPreferenceValue(string key, object value) => throw new NotSupportedException();
            public void SetUserProjectPreferenceValue(string key, object value) => throw new NotSupportedException();
            public void SetUserPreferenceValue(string subRegFolder, string key, object value) => throw new NotSupportedException();
            public void DeleteUserProjectPreference(string keyName) => throw new NotSupportedException();
        }

        private sealed class MetricUnits : IUnitPreferences
        {
            /// <summary>
            /// Fixed metric units for area, length and volume.
            /// </summary>
            public UnitTypes GetCurrentAreaUnitType() => UnitTypes.SquareMeters;
            public UnitTypes GetCurrentLengthUnitType() => UnitTypes.Meters;
            public UnitTypes GetCurrentVolumeUnitType() => UnitTypes.CubicMeters;
        }

        /// <summary>
        /// Ignores the progress reports from the sync.
        /// </summary>
        private sealed class Steps : global::Infrastructure.IProgressNotifier
        {
            public void StartProgress(int numberOfSteps) { }
            public void Step() { }
        }
    }
}
