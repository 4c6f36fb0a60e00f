/*
 * Builds small IFC models in a TableStore, adding rows by instance id, type name and column values
 * together with aggregates that list ids or values. The models are then read through the IFC
 * classes. The tests cover default units reached from the project, one cached object per id,
 * objects made from type names, subtype queries and row loading. They also cover enum parsing,
 * setters that write to the store, aggregates, value types, compressed GUIDs and group-type names.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Xunit;

namespace Galtenix.Tests.Ifc
{
    /// <summary>The IFC class model (036) read through an object store.</summary>
    public class IfcClassModelTests
    {
        /// <summary>
        /// Supplies every IfcProject column. UnitsInContext holds the instance id of the unit
        /// assignment, or null when there is none.
        /// </summary>
        private static (string, object)[] ProjectColumns(string name, string longName, long? units) => new (string, object)[]
        {
            ("GlobalId", "0YvctVUKr0kugbFTf53O9L"), ("Name", name), ("Description", null), ("ObjectType", null),
            ("LongName", longName), ("Phase", null), ("OwnerHistory", null), ("HasAssignments", null),
            ("IsDecomposedBy", null), ("Decomposes", null), ("HasAssociations", null), ("IsDefinedBy", null),
            ("RepresentationContexts", null), ("UnitsInContext", units),
        };

        private static (string, object)[] SIUnit(string unitType, string prefix, string name) => new (string, object)[]
        {
            ("UnitType", unitType), ("Prefix", prefix), ("Name", name), ("Dimensions", null),
        };

        /// <summary>
        /// The references run from project 1 to unit assignment 2, whose Units column names
        /// aggregate 3, which lists SI units 10 and 11.
        /// </summary>
        private static TableStore ModelWithUnits() => new TableStore()
            .Add(1, "IfcProject", ProjectColumns("P-17", "Hospital wing", 2))
            .Add(2, "IfcUnitAssignment", ("Units", 3L))
            .Add(10, "IfcSIUnit", SIUnit("LENGTHUNIT", "MILLI", "METRE"))
            .Add(11, "IfcSIUnit", SIUnit("AREAUNIT", null, "SQUARE_METRE"))
            .AddAggregate(3, 10, 11);

        [Fact]
        public void Project_and_its_units_are_read_from_the_model()
        {
            var store = ModelWithUnits();

            var project = store.GetAll<IfcProject>().Single();
            Assert.Equal("P-17", (string)project.Name);
            Assert.Equal("Hospital wing", (string)project.LongName);
            // The project's UnitsInContext is the same cached object that Get returns for id 2.
            Assert.Same(store.Get<IfcUnitAssignment>(2), project.UnitsInContext);

            // DefaultUnits follows that chain to the unit whose type matches. LENGTHUNIT gives
            // unit 10 (MILLI METRE), AREAUNIT gives unit 11 with no prefix, and VOLUMEUNIT, which
            // is not listed, gives null.
            var length = Assert.IsType<IfcSIUnit>(store.DefaultUnits.GetFor(IfcUnitEnum.LENGTHUNIT));
            Assert.Equal(IfcSIPrefix.MILLI, length.Prefix);
            Assert.Equal(IfcSIUnitName.METRE, length.Name);
            var area = Assert.IsType<IfcSIUnit>(store.DefaultUnits.GetFor(IfcUnitEnum.AREAUNIT));
            Assert.Null(area.Prefix);
            Assert.Null(store.DefaultUnits.GetFor(IfcUnitEnum.VOLUMEUNIT));
        }

        [Fact]
        public void A_model_without_unit_assignment_has_no_default_units()
        {
            var store = new TableStore().Add(1, "IfcProject", ProjectColumns("P", null, null));

            Assert.Null(store.DefaultUnits.GetFor(IfcUnitEnum.LENGTHUNIT));
            // With no unit assignment, both the default-unit lookup and the project's reference
            // come back null.
            Assert.Null(store.GetAll<IfcProject>().Single().UnitsInContext);
        }

        [Fact]
        public void The_store_keeps_one_object_per_instance_id_until_the_cache_is_cleared()
        {
            var store = ModelWithUnits();
            var unit = store.Get(10);

            // The untyped Get, the generic Get and the Get that names the type all return the one
            // object cached for id 10.
            Assert.Same(unit, store.Get<IfcSIUnit>(10));
            Assert.Same(unit, store.Get(10, "IfcSIUnit", true, null));
            Assert.True(store.IsCached(unit));

            // After ClearCache the old object is no longer known, and the next Get for the same id
            // builds a new one.
            store.ClearCache();
            Assert.False(store.IsCached(unit));
            Assert.NotSame(unit, store.Get(10));
        }

        [Fact]
        public void Objects_are_made_from_the_row_type_name_ignoring_case_and_unknown_names_fail_unless_relaxed()
        {
            var store = ModelWithUnits();
            // Id 50 has no row in the store, yet an IfcSIUnit is made from the name written in
            // capitals.
            Assert.IsType<IfcSIUnit>(store.Get(50, "IFCSIUNIT", false, null));

            // An unknown type name throws ArgumentException, and in RelaxedMode it returns null
            // instead.
            Assert.Throws<ArgumentException>(() => store.Get(51, "IfcNoSuchThing", false, null));
            store.RelaxedMode = true;
            Assert.Null(store.Get(52, "IfcNoSuchThing", false, null));
        }

        [Fact]
        public void Subtype_query_builds_each_row_as_its_own_class_and_skips_rows_without_id_or_type()
        {
            // Adds unit 12 of another IfcNamedUnit subtype and an IfcSIUnit row with id 0.
            var store = ModelWithUnits()
                .Add(12, "IfcConversionBasedUnit", ("UnitType", "PLANEANGLEUNIT"), ("Name", "degree"), ("Dimensions", null), ("ConversionFactor", null))
                .Add(0, "IfcSIUnit", SIUnit("TIMEUNIT", null, "SECOND"));

            var units = store.GetAllWithSubtypes<IfcNamedUnit>();

            // The query returns each row as its own class; the row with id 0 counts as having no
            // id and is left out.
            Assert.Equal(new long[] { 10, 11, 12 }, units.Select(u => u.InstanceId).OrderBy(i => i));
            Assert.IsType<IfcConversionBasedUnit>(units.Single(u => u.InstanceId == 12));
            // The UnitType string from the row is parsed into the enum member.
            Assert.Equal(IfcUnitEnum.PLANEANGLEUNIT, units.Single(u => u.InstanceId == 12).UnitType);
            // The condition filters the rows, so only unit 11 matches.
            Assert.Single(store.GetAll<IfcSIUnit>(condition: "UnitType = 'AREAUNIT'"));
        }

        [Fact]
        public void Loading_maps_null_columns_to_null_and_rejects_columns_that_differ_only_in_case()
        {
            var table = new DataTable();
            table.Columns.Add("InstanceId", typeof(long));
            table.Columns.Add("Role", typeof(string));
            table.Columns.Add("Description", typeof(string));
            table.Rows.Add(7L, "ARCHITECT", DBNull.Value);
            var role = new IfcActorRole { InstanceId = 7 };
            // A DBNull column loads as a null attribute, and the Role string is parsed to its enum
            // member.
            role.Load(table.Rows[0]);
            Assert.Null(role.GetAttribute("Description"));
            Assert.Equal(IfcRoleEnum.ARCHITECT, role.Role);

            // "ROLE" next to "Role" gives two columns that differ only in case, and loading such a
            // row throws InvalidOperationException.
            table.Columns.Add("ROLE", typeof(string));
            table.Rows.Add(8L, "CLIENT", null, "CLIENT");
            var clash = new IfcActorRole { InstanceId = 8 };
            Assert.Throws<InvalidOperationException>(() => clash.Load(table.Rows[1]));
        }

        [Fact]
        public void Enumeration_attributes_accept_names_or_values_and_fall_back_to_the_first_member()
        {
            var role = new IfcActorRole();
            // A string that matches no member falls back to the first member, SUPPLIER. An enum
            // value is kept as it is. "architect" also falls back although ARCHITECT exists, so
            // names must match in case.
            role.Attributes["Role"] = "NOT_A_ROLE";
            Assert.Equal(IfcRoleEnum.SUPPLIER, role.Role);
            role.Attributes["Role"] = IfcRoleEnum.COSTENGINEER;
            Assert.Equal(IfcRoleEnum.COSTENGINEER, role.Role);
            role.Attributes["Role"] = "architect";
            Assert.Equal(IfcRoleEnum.SUPPLIER, role.Role);
        }

        [Fact]
        public void A_count_quantity_without_a_count_loads_with_no_value()
        {
            var store = new TableStore().Add(21, "IfcQuantityCount", ("Name", "Seats"), ("Description", null), ("Unit", null),
                ("PartOfComplex", null), ("CountValue", null));

            // A null CountValue loads as no value, and the cast to int? gives null.
            Assert.Null((int?)store.Get<IfcQuantityCount>(21, true, null).CountValue);
        }

        [Fact]
        public void Objects_without_decomposition_or_group_members_list_none()
        {
            var store = ModelWithUnits().Add(20, "IfcGroup", ("GlobalId", "2O2Fr$t4X7Zf8NOew3FLOH"), ("Name", "Zone A"), ("Description", null),
                ("ObjectType", null), ("OwnerHistory", null), ("HasAssignments", null), ("IsDecomposedBy", null), ("Decomposes", null),
                ("HasAssociations", null), ("IsDefinedBy", null), ("IsGroupedBy", null));

            // With no decomposition, type objects or group types, each list is empty rather than
            // null.
            Assert.Empty(store.GetAll<IfcProject>().Single().ExIsDecomposedByRelatedObjects);
            var group = store.Get<IfcGroup>(20, true, null);
            Assert.Empty(group.ExTypeObjects);
            Assert.Empty(group.ExGroupTypes);
        }

        [Fact]
        public void Setters_write_to_the_store_before_keeping_the_value()
        {
            var store = ModelWithUnits();
            var role = new IfcActorRole { InstanceId = 5, ObjectStore = store };

            // Each setter writes "set #id.Attribute=value" to the store first, so the writes
            // follow the order of assignment.
            role.Role = IfcRoleEnum.ENGINEER;
            role.UserDefinedRole = "Site lead";

            Assert.Equal(new[] { "set #5.Role=ENGINEER", "set #5.UserDefinedRole=Site lead" }, store.Writes);
            Assert.Equal("Site lead", (string)role.UserDefinedRole);
        }

        [Fact]
        public void Measure_aggregates_are_loaded_as_measures_and_instance_aggregates_as_objects()
        {
            var store = ModelWithUnits()
                .Add(30, "IfcCartesianPoint", ("LayerAssignments", null), ("StyledByItem", null), ("Coordinates", 31L))
                .AddValueAggregate(31, 1.5, -2.25, 0.0);

            var point = store.Get<IfcCartesianPoint>(30, true, null);
            Assert.Equal(new double?[] { 1.5, -2.25, 0.0 }, point.Coordinates.Select(c => (double?)c));

            var units = store.Get<Aggregate<IfcNamedUnit>>(3, true, null);
            Assert.Equal(new[] { typeof(IfcSIUnit), typeof(IfcSIUnit) }, units.Select(u => u.GetType()));
            Assert.Same(store.Get(10), units[0]);
        }

        [Fact]
        public void Aggregate_changes_go_to_the_store_and_index_writes_are_refused()
        {
            var store = new TableStore();
            // The aggregate writes through its store under id 40.
            var aggregate = new Aggregate<IfcLabel> { ObjectStore = store, InstanceId = 40 };

            aggregate.Add("A");
            aggregate.Add("B");
            aggregate.RemoveAt(0);

            // Add records "append" with the value, and RemoveAt(0) records "remove" with the value
            // it removed, "A", leaving only "B".
            Assert.Equal(new[] { "append #40 A", "append #40 B", "remove #40 A" }, store.Writes);
            Assert.Equal(new[] { "B" }, aggregate.Select(l => (string)l));
            // Inserting at an index and setting by index both throw NotImplementedException.
            Assert.Throws<NotImplementedException>(() => aggregate.Insert(0, "C"));
            Assert.Throws<NotImplementedException>(() => aggregate[0] = "C");
        }

        [Fact]
        public void Value_types_hand_out_their_raw_value_and_select_membership()
        {
            // The double converts to IfcLengthMeasure, and the raw value is 2.5. A measure made
            // with null hands out a null raw value and prints as an empty string.
            IfcMeasureValue length = (IfcLengthMeasure)2.5;
            Assert.Equal(2.5, ((IValueStruct)length).GetRawValue());
            Assert.Null(((IValueStruct)new IfcLengthMeasure(null)).GetRawValue());
            Assert.Equal("", new IfcLengthMeasure(null).ToString());
            // Simple value types belong to the select types through their interfaces, such as a
            // length measure to IfcSizeSelect.
            Assert.IsAssignableFrom<IfcSimpleValue>((IfcLabel)"x");
            Assert.IsAssignableFrom<IfcSizeSelect>((IfcLengthMeasure)1.0);
        }

        [Fact]
        public void Compressed_guids_have_22_characters_of_the_ifc_alphabet_and_differ()
        {
            // The 64-character alphabet gives 6 bits per character. A 128-bit GUID split as 2 + 21
            // × 6 bits fills 22 characters, so the first character carries only 2 bits and lies
            // between '0' and '3'.
            const string alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
            var first = CompressedGuidFactory.Build();
            var second = CompressedGuidFactory.Build();

            Assert.Equal(22, first.Length);
            Assert.All(first, c => Assert.Contains(c, alphabet));
            Assert.InRange(first[0], '0', '3');
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void Group_type_entries_are_named_after_the_type_and_its_class()
        {
            var style = new IfcWindowStyle();
            style.Attributes["Name"] = "W1";

            // The name is the type's Name followed by its class in brackets, and a null type gives
            // "[No type]".
            Assert.Equal("W1 (IfcWindowStyle)", new ExGroupTypes(null, style).Name);
            Assert.Equal("[No type]", new ExGroupTypes(null, null).Name);
        }
    }
}
