/*
 * Exercises two IFC object stores: the engine store, which opens STEP files against a schema file,
 * and the per-query store, whose entities load their attributes from DataTable rows. Each test
 * instance gets its own temporary directory, made in the constructor and removed with its contents
 * in Dispose, so files written by one test never reach another. The engine test writes its files
 * one at a time, so each check in Open fails in turn: no schema, then no model, then a model the
 * engine can't load. The store tests build tables by hand whose column names match the entity
 * attributes.
 */
using System;
using System.Data;
using System.IO;
using Ifc.IfcEngine;
using soltaDex.edmiCOM;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Xunit;
using EngineStore = Ifc.IfcEngine.IfcObjectStore;
using EdmStore = Torvoza.Edm.IfcObjectStore;

namespace Galtenix.Tests.Ifc
{
    /// <summary>Opening STEP files through the IFC engine (043) and IFC on EDM (054).</summary>
    public class IfcEngineAndEdmTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps repeated or parallel runs from sharing a directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ifc-tests-" + Guid.NewGuid().ToString("N"));

        public IfcEngineAndEdmTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The recursive flag also deletes the schema and model files inside; without it Delete
        /// throws on a non-empty directory.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void Opening_a_model_checks_schema_then_file_and_reports_what_the_engine_cannot_load()
        {
            var schema = Path.Combine(dir, "IFC2X3.exp");
            var model = Path.Combine(dir, "model.ifc");

            // Neither file exists yet and the message names the schema file, so the schema is
            // checked before the model.
            var noSchema = Assert.Throws<FileNotFoundException>(() => EngineStore.Open(model, schema));
            Assert.Contains("schema file", noSchema.Message);
            File.WriteAllText(schema, "SCHEMA IFC2X3; END_SCHEMA;");
            // The schema now exists, so the missing model is reported, with its path in the
            // message.
            var noModel = Assert.Throws<FileNotFoundException>(() => EngineStore.Open(model, schema));
            Assert.Contains(model, noModel.Message);

            // Here no IFC engine is installed: the engine answers handle 0 and the store refuses it.
            File.WriteAllText(model, "ISO-10303-21; END-ISO-10303-21;");
            var notLoaded = Assert.Throws<IfcEngineException>(() => EngineStore.Open(model, schema));
            Assert.Contains("Unable to load model", notLoaded.Message);
            // NewModel checks its schema path as well: none.exp is never written.
            Assert.Throws<FileNotFoundException>(() => EngineStore.NewModel(Path.Combine(dir, "none.exp"), new WriteContext()));
        }

        [Fact]
        public void Edm_store_is_one_per_query_and_keeps_one_object_per_instance_id()
        {
            var query = new RemoteQuery();
            // GetInstance keeps one store per query object, so asking again with the same query
            // returns the same store.
            var store = EdmStore.GetInstance(query);
            Assert.Same(store, EdmStore.GetInstance(query));

            // Get makes an unloaded object for instance id 5 and caches it; the second call, with
            // false, returns that same object.
            var unit = store.Get<IfcMonetaryUnit>(5);
            Assert.False(unit.IsLoaded);
            Assert.Same(unit, store.Get<IfcMonetaryUnit>(5, false));
            Assert.True(store.IsCached(unit));
            Assert.Same(store, unit.ObjectStore);

            // A new query object gets its own store, which starts empty.
            var other = EdmStore.GetInstance(new RemoteQuery());
            Assert.NotSame(store, other);
            Assert.Equal(0, other.Count);
        }

        [Fact]
        public void Edm_entity_loads_its_measures_and_links_references_without_a_server_call()
        {
            var store = EdmStore.GetInstance(new RemoteQuery());
            var table = new DataTable();
            table.Columns.Add("ExchangeRate", typeof(decimal));
            foreach (var column in new[] { "RelatingMonetaryUnit", "RelatedMonetaryUnit", "RateDateTime", "RateSource" })
                table.Columns.Add(column, typeof(int));
            // Exchange rate 1.25, relating unit id 7, and null for the related unit, date and
            // source.
            table.Rows.Add(1.25m, 7, DBNull.Value, DBNull.Value, DBNull.Value);
            var relationship = new IfcCurrencyRelationship { InstanceId = 6, ObjectStore = store };

            relationship.Load(table.Rows[0]);

            Assert.True(relationship.IsLoaded);
            Assert.Equal(1.25m, (decimal?)relationship.ExchangeRate);
            // Loading cached one unloaded object for id 7, so Count is 1; the null column leaves
            // RelatedMonetaryUnit null.
            Assert.Equal(1, store.Count);
            Assert.False(store.Get<IfcMonetaryUnit>(7, false).IsLoaded);
            Assert.Null(relationship.RelatedMonetaryUnit);
        }

        [Fact]
        public void Edm_rendering_style_loads_its_specular_highlight_number()
        {
            var table = new DataTable();
            table.Columns.Add("SurfaceColour", typeof(int));
            table.Columns.Add("Transparency", typeof(decimal));
            table.Columns.Add("SpecularHighlight", typeof(decimal));
            table.Columns.Add("ReflectanceMethod", typeof(string));
            table.Rows.Add(DBNull.Value, 0.5m, 10m, "PHONG");
            var rendering = new IfcSurfaceStyleRendering { InstanceId = 8, ObjectStore = EdmStore.GetInstance(new RemoteQuery()) };

            rendering.Load(table.Rows[0]);

            Assert.True(rendering.IsLoaded);
            // The decimal column comes back wrapped as IfcSpecularExponent, whose decimal value is
            // 10.
            Assert.Equal(10m, (decimal?)Assert.IsType<IfcSpecularExponent>(rendering.SpecularHighlight));
        }

        [Fact]
        public void Edm_value_aggregates_take_the_first_column_of_each_row()
        {
            var table = new DataTable();
            table.Columns.Add("Value", typeof(decimal));
            table.Rows.Add(0.5m);
            table.Rows.Add(DBNull.Value);
            var aggregate = new EdmAggregate<decimal?>();

            aggregate.Load(table);

            Assert.True(aggregate.IsLoaded);
            Assert.Equal(new decimal?[] { 0.5m, null }, aggregate);
            // Aggregates load only from a whole table; loading from a single row throws.
            Assert.Throws<NotSupportedException>(() => aggregate.Load(table.Rows[0]));
        }
    }
}
