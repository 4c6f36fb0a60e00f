/*
 * Rooms are saved through a DomainServiceKernel under one floor, matched to in-memory model spaces
 * by a desktop SyncManager, and synced by SyncService over the linked pairs. The manager's
 * configuration uses Number as the matching key. Name is read from the model into the database
 * only when SyncOptions.UpdateGaltenixFromIfc is set, while DesignedArea is written out to the
 * space's Area value in both runs. A counting progress notifier records announced and taken steps.
 * A stub user supplies only room rights, and those rights decide whether WriteKeyData may store a
 * space's key on a room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Sync;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Ifc.Room;
using Xunit;

namespace Galtenix.Tests.IfcIntegration
{
    // Register rooms matched to model spaces by the desktop sync manager (047's
    // SyncManager, as 049's room handler builds it) and synced by 049's SyncService, the rooms
    // saved in PostgreSQL.
    public class RoomSyncServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test and calls Dispose afterwards, so
        /// each test gets its own kernel and its own floor.
        /// </summary>
        private readonly DomainServiceKernel domain = new DomainServiceKernel();
        /// <summary>
        /// The cast is needed because Element calls GetProperty on the mapper to turn a property
        /// expression into an attribute definition.
        /// </summary>
        private readonly DbItemMapper<Room> mapper = (DbItemMapper<Room>)DbItemMapperManager.GetInstance<Room>();
        private readonly RoomLevel floor;

        public RoomSyncServiceTests()
        {
            // Stored sets RoomLevelId to this level's Id, so the level must be saved before any
            // room.
            floor = domain.Save(new RoomLevel { ProjectId = "1", Number = "1", Name = "Floor" });
        }

        public void Dispose() => domain.Dispose();


        /// <summary>
        /// Saving through the domain gives the returned Room its database Id, which Column uses to
        /// read the row back.
        /// </summary>
        private Room Stored(string number, string name, decimal area) =>
            domain.Save(new Room { RoomLevelId = floor.Id, Number = number, Name = name, DesignedArea = area });

        /// <summary>
        /// The external side uses the parameter name as both identifier and label, grouped under
        /// "Attributes". The Galtenix side is the mapper property the expression selects,
        /// registered under its StringId.
        /// </summary>
        private AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string parameter, System.Linq.Expressions.Expression<Func<Room, object>> property)
        {
            // The direction chosen here decides the element's role: a Key value is used for
            // matching, ToGaltenix values are read in, and ToExternalApplication values are
            // written to the model.
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(parameter, parameter, "Attributes") };
            var definition = mapper.GetProperty(property);
            element.SetGaltenixAttributeDefinition(definition, parameter, null, definition.StringId);
            return element;
        }

        /// <summary>
        /// Number is the key, Name flows into Galtenix, and Area flows out to the model; only the
        /// room rights passed in vary between managers.
        /// </summary>
        private Integration.Desktop.SyncManager<IExternalRoom, Room> Manager(PermissionLevel roomRights) => new Integration.Desktop.SyncManager<IExternalRoom, Room>(
            new RuntimeAttributeConfiguration("Rooms", new[]
            {
                Element(AttributeConfigurationElementDirection.Key, "Number", x => x.Number),
                Element(AttributeConfigurationElementDirection.ToGaltenix, "Name", x => x.Name),
                Element(AttributeConfigurationElementDirection.ToExternalApplication, "Area", x => x.DesignedArea),
            }),
            new RoomUser(roomRights), domain.Get<ISqlExecuter>(), null, "IFC");

        /// <summary>
        /// Reads the persisted column rather than the in-memory Room, so assertions show what the
        /// sync actually stored.
        /// </summary>
        private object Column(string column, int id) => domain.Scalar($"SELECT {column} FROM room WHERE id = {id}");

        /// <summary>
        /// Area starts as null, so any area found later can only have come from the sync writing
        /// DesignedArea.
        /// </summary>
        private static ModelElement Space(string id, string number, string name) =>
            new ModelElement(id, new Dictionary<string, object> { ["Number"] = number, ["Name"] = name, ["Area"] = null });

        [Fact]
        public void Linked_rooms_take_the_model_names_and_give_the_model_their_areas()
        {
            var office = Stored("1.01", "Office", 12.5m);
            var store = Stored("1.02", "Store", 8m);
            var officeSpace = Space("s1", "1.01", "Open office");
            var storeSpace = Space("s2", "1.02", "Store room");
            var manager = Manager(PermissionLevel.Write);
            // The Number key pairs office with officeSpace (1.01) and store with storeSpace
            // (1.02).
            var match = manager.Match(new[] { office, store }, new[] { officeSpace, storeSpace });
            var steps = new Steps();

            // Two linked pairs lead to two announced steps and one step taken per pair, so both
            // counters reach 2.
            new SyncService(new SyncOptions { UpdateGaltenixFromIfc = true }, match.Linked, manager).Sync(steps);

            // Both the announced and taken step counts are checked to be 2.
            Assert.Equal(new[] { 2, 2 }, new[] { steps.Announced, steps.Taken });
            Assert.Equal("Open office", Column("name", office.Id));
            Assert.Equal("Store room", Column("name", store.Id));
            Assert.Equal(12.5m, officeSpace.Value("Area"));

            // Without "update from IFC" only the model is written.
            var renamed = Space("s1", "1.01", "Office again");
            // This reuses the same Steps, so its counters keep growing; the second run's counts
            // are not checked.
            new SyncService(new SyncOptions(), manager.Match(new[] { office }, new[] { renamed }).Linked, manager).Sync(steps);
            // The database still holds the name from the first run even though the space now says
            // "Office again".
            Assert.Equal("Open office", Column("name", office.Id));
            // The area is still written to the model when the option is off.
            Assert.Equal(12.5m, renamed.Value("Area"));
        }

        [Fact]
        public void Only_one_to_one_links_are_synced_and_a_read_only_room_takes_no_key()
        {
            var hall = Stored("2.01", "Hall", 30m);
            // Passing true lets the single room 2.01 link to two spaces that share its number.
            var oneToMany = Manager(PermissionLevel.Write).Match(new[] { hall }, new[] { Space("h1", "2.01", "Hall"), Space("h2", "2.01", "Foyer") }, true);
            var manager = Manager(PermissionLevel.Write);

            // Sync fails with ArgumentException when a linked room has more than one space.
            Assert.Throws<ArgumentException>(() => new SyncService(new SyncOptions { UpdateGaltenixFromIfc = true }, oneToMany.Linked, manager).Sync(new Steps()));

            // Linking writes the model's key into an unnumbered room, which a user without room
            // rights may not do.
            var unnumbered = Stored(null, "Lab", 20m);
            // With only read rights, storing the key throws.
            Assert.Throws<global::Frontend.Infrastructure.GaltenixException>(() => Manager(PermissionLevel.Read).WriteKeyData(unnumbered, Space("l1", "2.02", "Lab")));
            // After the refused write, the arcitect_no column is still NULL.
            Assert.Equal(DBNull.Value, Column("arcitect_no", unnumbered.Id));
            // With write rights the call returns true and stores the space's Number, 2.02, in
            // arcitect_no.
            Assert.True(manager.WriteKeyData(unnumbered, Space("l1", "2.02", "Lab")));
            Assert.Equal("2.02", Column("arcitect_no", unnumbered.Id));
        }

        /// <summary>
        /// StartProgress adds to Announced instead of replacing it, so repeated syncs on one
        /// notifier add up their announced counts.
        /// </summary>
        private sealed class Steps : global::Infrastructure.IProgressNotifier
        {
            public int Announced;
            public int Taken;
            public void StartProgress(int numberOfSteps) => Announced += numberOfSteps;
            public void Step() => Taken++;
        }

        /// <summary>The syncing user; only the room rights matter to room sync.</summary>
        internal sealed class RoomUser : IUserPermission
        {
            /// <summary>
            /// Only RoomRights varies; every other right is None or false, so any check outside
            /// room rights is refused.
            /// </summary>
            public RoomUser(PermissionLevel roomRights) => RoomRights = roomRights;
            public PermissionLevel RoomRights { get; }
            public bool IsAdmin => false;
            public bool IsAddonAdmin => false;
            public bool IsGuest => false;
            public PermissionLevel EquipmentRights => PermissionLevel.None;
            public PermissionLevel DefaultEquipmentRights => PermissionLevel.None;
            public PermissionLevel FirmRights => PermissionLevel.None;
            public PermissionLevel SystemRights => PermissionLevel.None;
            public PermissionLevel TenderRights => PermissionLevel.None;
            public PermissionLevel ConsignationRights => PermissionLevel.None;
            public PermissionLevel AdmRights => PermissionLevel.None;
            public PermissionLevel ConditionRights => PermissionLevel.None;
            public PermissionLevel IfcRights => PermissionLevel.None;
            public PermissionLevel ModelStoreRights => PermissionLevel.None;
            public PermissionLevel RoomSurfaceTreatmentRights => PermissionLevel.None;
            public PermissionLevel TdbRights => PermissionLevel.None;
            public PermissionLevel ItsRights => PermissionLevel.None;
            public bool IsArticleSpecificationFlagRestricted => false;
            public IEnumerable<string> ArticleSpecificationFlags => Enumerable.Empty<string>();
            public bool IsRDSFlagRestricted => false;
            public IEnumerable<string> RdsFlags => Enumerable.Empty<string>();
            public bool CanSeePrice => false;
            public bool CanEditList(EquipmentListType type) => false;
            public bool HasResponsibilityPermission(string responsibility, PermissionLevel requestedPermission) => false;
        }
    }
}
