/*
 * Runs the sync manager against a real PostgreSQL table, one fresh table per test. The constructor
 * creates planned_room, Stored inserts rooms through SyncRoomMapper, and Column reads values back
 * with plain SQL. Model spaces are ModelElement dictionaries, so their values are checked
 * directly. Manager builds a RoomSyncManager from a runtime configuration: Number is the key, Name
 * flows from the model to the plan and Area flows from the plan to the model. Some tests pass
 * their own elements to override those directions. xUnit constructs the class once per test, so no
 * data leaks between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.Infrastructure;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Concepts.Syncing.Results;
using Integration.Desktop;
using Xunit;

namespace Galtenix.Tests.Sync
{
    /// <summary>A planned room as the database holds it.</summary>
    public class SyncRoom : DbParametricItem
    {
        /// <summary>
        /// Tests query rows by this Id right after Stored, so they rely on the save filling it from
        /// the serial column.
        /// </summary>
        public int Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Held as numeric in the table, so a ten-digit area such as 9999999999 round-trips exactly
        /// and reads back as a decimal.
        /// </summary>
        public decimal Area { get; set; }
    }

    /// <summary>
    /// Column names must match the CREATE TABLE in the constructor. SerialId marks id as the
    /// generated key, and the other three are plain values.
    /// </summary>
    public class SyncRoomMapper : DbItemMapper<SyncRoom>
    {
        public SyncRoomMapper() : base("planned_room")
        {
            SerialId("id").BindTo(x => x.Id);
            Value("number").BindTo(x => x.Number);
            Value("name").BindTo(x => x.Name);
            Value("area").BindTo(x => x.Area);
        }
    }

    // Values of matched planned rooms and model spaces synced both ways through the
    // program's sync manager (the base the desktop IFC sync and the plug-ins derive from), the
    // plan side saved in PostgreSQL.
    public class ValueSyncTests : IDisposable
    {
        /// <summary>
        /// A new database per test instance; Dispose releases it when xUnit finishes the test.
        /// </summary>
        private readonly TestDatabase db = new TestDatabase();
        private readonly SyncRoomMapper mapper = new SyncRoomMapper();

        public ValueSyncTests()
        {
            // Created in the constructor, so every test starts with an empty table and ids
            // counting from 1.
            db.Run("CREATE TABLE planned_room (id serial PRIMARY KEY, number text, name text, area numeric)");
        }

        public void Dispose() => db.Dispose();

        /// <summary>Like the program's SyncManager, with the test table's mapper handed in.</summary>
        private sealed class RoomSyncManager : Integration.Desktop.SyncManagerBase<ModelElement, SyncRoom>
        {
            /// <summary>
            /// Every plan write the manager makes goes through this persister, so it lands in
            /// planned_room at once.
            /// </summary>
            private readonly IDbItemPersister<SyncRoom> persister;
            /// <summary>
            /// Decides editability for every item alike; false makes any write to the plan throw.
            /// </summary>
            private readonly bool mayWrite;

            public RoomSyncManager(IAttributeConfiguration config, IDbItemPersister<SyncRoom> persister, bool mayWrite)
                : base(config, null)
            {
                this.persister = persister;
                this.mayWrite = mayWrite;
            }

            public override string ExternalLinkedApplicationName => "IFC";

            /// <summary>
            /// The returned bool becomes the manager's success flag, which the tests assert with
            /// Assert.True.
            /// </summary>
            protected override bool Save(SyncRoom item) => persister.Save(item);

            protected override void CheckIfItemIsEditable(SyncRoom item, string errorMessageIfNot)
            {
                // Throwing here happens before the save, which is why the refused tests still find
                // the old column values.
                if (!mayWrite)
                    throw new global::Frontend.Infrastructure.GaltenixException(errorMessageIfNot);
            }
        }

        /// <summary>
        /// Collects every reported discrepancy in order; the several-spaces test expects exactly
        /// one entry.
        /// </summary>
        private sealed class Results : ISyncDataResultCollector
        {
            public readonly List<DiscrepantValuesResult> Reported = new List<DiscrepantValuesResult>();
            public void ReportElementaryResult(DiscrepantValuesResult contextInfo) => Reported.Add(contextInfo);
        }

        /// <summary>
        /// Ties a model parameter to a SyncRoom property, resolved through the mapper from the
        /// expression. importAttribute, when given, attaches an import rule for the plan side, and
        /// only the last test uses it.
        /// </summary>
        private AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string parameter, System.Linq.Expressions.Expression<Func<SyncRoom, object>> property, string id,
            Func<IAttributeDefinition, global::Infrastructure.Syntax.Maybe<Integration.Concepts.Import.IImportAttribute>> importAttribute = null)
        {
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(parameter, parameter, "Data") };
            element.SetGaltenixAttributeDefinition(mapper.GetProperty(property), parameter, importAttribute, id);
            return element;
        }

        /// <summary>
        /// readOnlyModelKey marks the model's Number as unwritable, which changes where Unlink
        /// clears the key. mayWrite feeds CheckIfItemIsEditable.
        /// </summary>
        private RoomSyncManager Manager(bool mayWrite = true, bool readOnlyModelKey = false) => new RoomSyncManager(
            new RuntimeAttributeConfiguration("Rooms", new[]
            {
                Key(readOnlyModelKey),
                Element(AttributeConfigurationElementDirection.ToGaltenix, "Name", x => x.Name, "name"),
                Element(AttributeConfigurationElementDirection.ToExternalApplication, "Area", x => x.Area, "area"),
            }),
            new DbItemPersisterBase<SyncRoom>(mapper, db.Executer),
            mayWrite);

        private AttributeConfigurationElement Key(bool readOnlyInModel)
        {
            var key = Element(AttributeConfigurationElementDirection.Key, "Number", x => x.Number, "number");
            ((ExternalAttributeDefinitionCommon)key.ExternalAttributeDefinition).IsReadOnly = readOnlyInModel;
            return key;
        }

        private SyncRoom Stored(string number, string name, decimal area)
        {
            var room = new SyncRoom { Number = number, Name = name, Area = area };
            // A separate persister from the manager's. Asserting the save means a failed insert
            // stops the test during setup rather than in a later check.
            Assert.True(new DbItemPersisterBase<SyncRoom>(mapper, db.Executer).Save(room));
            return room;
        }

        /// <summary>
        /// Column and id are interpolated straight into the SQL and are only ever fixed names and
        /// ints here. An SQL NULL comes back as DBNull.Value, which the tests compare against.
        /// </summary>
        private object Column(string column, int id) => db.Scalar($"SELECT {column} FROM planned_room WHERE id = {id}");

        [Fact]
        public void Matched_rooms_take_names_from_the_model_and_give_it_their_areas()
        {
            var office = Stored("A1", "Office", 12.5m);
            var store = Stored("B1", "Store", 8m);
            var officeSpace = new ModelElement("s1", new Dictionary<string, object> { ["Number"] = "A1", ["Name"] = "Open office", ["Area"] = null });
            var manager = Manager();

            // Pairs items by the Number key: office A1 meets space s1, while store B1 has no space
            // and ends in OnlyGaltenix.
            var match = manager.Match(new[] { office, store }, new[] { officeSpace });
            var link = Assert.Single(match.Linked);
            // Name is ToGaltenix and Area is ToExternalApplication, so the plan's name becomes
            // "Open office" and the space's empty Area becomes 12.5.
            Assert.True(manager.SyncItemData(link.GaltenixItem, link.ExternalElement, true, false, false));

            Assert.Equal("Open office", Column("name", office.Id));
            Assert.Equal(12.5m, officeSpace.Value("Area"));

            // The planned-only room gets a new space: key and every value go to the model.
            var newSpace = new ModelElement("s2", new Dictionary<string, object> { ["Number"] = null, ["Name"] = null, ["Area"] = null });
            Assert.True(manager.Link(Assert.Single(match.OnlyGaltenix), newSpace, false, true, false));
            Assert.Equal("B1", newSpace.Value("Number"));
            Assert.Equal("Store", newSpace.Value("Name"));
            Assert.Equal(8m, newSpace.Value("Area"));
            // The new space's null Name does not overwrite the plan, which keeps "Store".
            Assert.Equal("Store", Column("name", store.Id));
        }

        [Fact]
        public void The_key_goes_from_the_model_into_an_empty_plan_key_and_not_into_a_read_only_plan()
        {
            // A room saved with a null Number, so its key column is NULL.
            var unnumbered = Stored(null, "Lab", 20m);
            var space = new ModelElement("s1", new Dictionary<string, object> { ["Number"] = "D1", ["Name"] = "Lab", ["Area"] = null });

            // The refused write leaves the column NULL, proving the check runs before anything is
            // saved.
            Assert.Throws<global::Frontend.Infrastructure.GaltenixException>(() => Manager(mayWrite: false).WriteKeyData(unnumbered, space));
            Assert.Equal(DBNull.Value, Column("number", unnumbered.Id));

            Assert.True(Manager().WriteKeyData(unnumbered, space));
            Assert.Equal("D1", Column("number", unnumbered.Id));
        }

        [Fact]
        public void One_room_over_several_spaces_adds_their_areas_and_reports_names_that_differ()
        {
            var hall = Stored("H1", "Hall", 0m);
            var parts = new[]
            {
                new ModelElement("h1", new Dictionary<string, object> { ["Number"] = "H1", ["Name"] = "Hall", ["Area"] = 2.5m }),
                new ModelElement("h2", new Dictionary<string, object> { ["Number"] = "H1", ["Name"] = "Foyer", ["Area"] = 3.5m }),
            };
            // Both elements here are ToGaltenix, overriding the default configuration's
            // plan-to-model direction for Area.
            var area = Element(AttributeConfigurationElementDirection.ToGaltenix, "Area", x => x.Area, "area");
            var name = Element(AttributeConfigurationElementDirection.ToGaltenix, "Name", x => x.Name, "name");
            var results = new Results();

            // With a list of spaces, the areas 2.5 and 3.5 are summed into 6.0. The names "Hall"
            // and "Foyer" differ, so Name is reported once and the plan keeps "Hall".
            Manager().SyncItemData(hall, null, parts, true, false, false, results, new[] { area, name });

            Assert.Equal(6.0m, Column("area", hall.Id));
            Assert.Equal("Hall", Column("name", hall.Id));
            Assert.Same(name.GaltenixAttributeDefinition, Assert.Single(results.Reported).DbConfigurationAttribute);

            // Passing both a single space and a list is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Manager().SyncItemData(hall, parts[0], parts, true, false, false));
            // The single-space overload with all three flags true is refused in the same way.
            Assert.Throws<InvalidOperationException>(() => Manager().SyncItemData(hall, parts[0], true, true, true));
        }

        [Fact]
        public void Unlinking_empties_what_went_to_the_model_and_the_plans_model_values_only_when_asked()
        {
            // A local factory, because Unlink changes the space it is given and each case needs
            // fresh values.
            ModelElement Space() => new ModelElement("s1", new Dictionary<string, object> { ["Number"] = "A1", ["Name"] = "Open office", ["Area"] = 12.5m });
            var office = Stored("A1", "Open office", 12.5m);

            // The model loses its key and what the plan gave it; the plan is untouched.
            var space = Space();
            // Number (the key) and Area (plan to model) are cleared in the model, while Name
            // (model to plan) stays.
            Manager().Unlink(office, space, false);
            Assert.Null(space.Value("Number"));
            Assert.Null(space.Value("Area"));
            Assert.Equal("Open office", space.Value("Name"));
            Assert.Equal("Open office", Column("name", office.Id));

            // Asked to, the plan loses what came from the model, but keeps its key while the model's is writable.
            Manager().Unlink(office, Space(), true);
            Assert.Equal(DBNull.Value, Column("name", office.Id));
            Assert.Equal("A1", Column("number", office.Id));
            Assert.Equal(12.5m, Column("area", office.Id));

            // A key the model can't clear is cleared in the plan instead - only by a user who may write.
            space = Space();
            // Clearing the plan's key needs write permission, so this throws and the plan keeps
            // A1.
            Assert.Throws<global::Frontend.Infrastructure.GaltenixException>(() => Manager(mayWrite: false, readOnlyModelKey: true).Unlink(office, space, false));
            Assert.Equal("A1", Column("number", office.Id));
            space = Space();
            // With permission, the model keeps its read-only A1 and the plan's number becomes
            // NULL.
            Manager(readOnlyModelKey: true).Unlink(office, space, false);
            Assert.Equal("A1", space.Value("Number"));
            Assert.Equal(DBNull.Value, Column("number", office.Id));
        }

        [Fact]
        public void A_model_number_beyond_ten_digits_is_refused_before_it_reaches_the_plan()
        {
            var hall = Stored("H1", "Hall", 40m);
            // 10000000000 has eleven digits before the point; the manager refuses it and the
            // plan's area stays 40.
            var space = new ModelElement("h1", new Dictionary<string, object> { ["Number"] = "H1", ["Name"] = "Hall", ["Area"] = 10000000000m });
            var area = Element(AttributeConfigurationElementDirection.ToGaltenix, "Area", x => x.Area, "area");

            Assert.Throws<global::Frontend.Infrastructure.GaltenixException>(() => Manager().SyncItemData(hall, space, null, true, false, false, null, new[] { area }));
            Assert.Equal(40m, Column("area", hall.Id));

            // 9999999999, ten digits, is accepted and saved as is.
            space = new ModelElement("h1", new Dictionary<string, object> { ["Number"] = "H1", ["Name"] = "Hall", ["Area"] = 9999999999m });
            Assert.True(Manager().SyncItemData(hall, space, null, true, false, false, null, new[] { area }));
            Assert.Equal(9999999999m, Column("area", hall.Id));
        }

        [Fact]
        public void A_room_made_for_a_space_keeps_the_spaces_values_and_a_value_the_plans_rule_refuses_stops_the_sync()
        {
            // Linked as a new planned room: the space's area wins over the plan's; the plan's goes only to a space without one.
            var made = Stored("C1", "Copy room", 5m);
            var space = new ModelElement("s3", new Dictionary<string, object> { ["Number"] = null, ["Name"] = "Copy room", ["Area"] = 14m });
            // The space's empty key receives C1 from the plan, and its area 14 replaces the plan's
            // 5.
            Assert.True(Manager().Link(made, space, true, false, true));
            Assert.Equal("C1", space.Value("Number"));
            Assert.Equal(14m, Column("area", made.Id));
            var other = Stored("C2", "Store", 6m);
            var bare = new ModelElement("s4", new Dictionary<string, object> { ["Number"] = null, ["Name"] = "Store", ["Area"] = null });
            // This space has no area, so the plan's 6 goes to the model instead.
            Assert.True(Manager().Link(other, bare, true, false, true));
            Assert.Equal(6m, bare.Value("Area"));

            // With the plan's import rule for the attribute, a model value it can't take stops the sync unsaved.
            var area = Element(AttributeConfigurationElementDirection.ToGaltenix, "Area", x => x.Area, "area",
                d => new Integration.Concepts.Import.SimpleImportAttributeProvider().GetBasicImportAttributeFor(d));
            // "n/a" cannot pass the import rule attached to Area just above.
            space = new ModelElement("s3", new Dictionary<string, object> { ["Number"] = "C1", ["Name"] = "Copy room", ["Area"] = "n/a" });
            var error = Assert.Throws<global::Frontend.Infrastructure.GaltenixException>(() => Manager().SyncItemData(made, space, null, true, false, false, null, new[] { area }));
            // The error message names the model element id, and the plan keeps its earlier 14.
            Assert.Contains("s3", error.Message);
            Assert.Equal(14m, Column("area", made.Id));
        }
    }
}
