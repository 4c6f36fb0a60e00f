/*
 * Writes data_type rows through DbItemPersisterBase and MultiDbItemPersister, reads them back
 * through DbItemMapperBuilderBase and DbItemBuilder, and checks the table directly with SQL on a
 * TestDatabase. Each test gets its own schema, which is dropped in Dispose. The Persister and
 * Builder properties make a new object on every access over the same executer, so any state that
 * carries over from one save to the next lives on the item, in IsNew and IsAttributesModified. The
 * last test checks a lookup in the domain's property mapper factory for Firm.
 */
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    /// <summary>A row of the data_type table (the program's units).</summary>
    public class DataTypeRow : DbParametricItem
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public int BaseTypeId { get; set; }
        public decimal ConversionFactor { get; set; }
    }

    public class DataTypeRowMapper : DbItemMapper<DataTypeRow>
    {
        public DataTypeRowMapper() : base("data_type")
        {
            // The Id attribute type marks the key column that updates and deletes use to find the
            // row.
            Value("id").BindTo(x => x.Id).WithAttributeType(new AttributeType(AttributeDataType.Id));
            Value("symbol").BindTo(x => x.Symbol);
            Value("base_type_id").BindTo(x => x.BaseTypeId);
            Value("conversion_factor").BindTo(x => x.ConversionFactor);
        }
    }

    // Domain and data access: the ORM's write path (DbItemPersisterBase) and read path (DbItemMapperBuilderBase
    // with filters and sorting) against PostgreSQL.
    public class OrmTests : System.IDisposable
    {
        private readonly TestDatabase db = new TestDatabase();
        private readonly DataTypeRowMapper mapper = new DataTypeRowMapper();

        /// <summary>
        /// A static constructor runs once, before the class is first used, so the mappers are
        /// registered a single time for all these tests.
        /// </summary>
        static OrmTests()
        {
            TestMappers.Register();
        }

        public void Dispose() => db.Dispose();

        /// <summary>
        /// A fresh persister on each save: the test at 479 shows that an unchanged item writes
        /// nothing even through a new persister.
        /// </summary>
        private IDbItemPersister<DataTypeRow> Persister => new DbItemPersisterBase<DataTypeRow>(mapper, db.Executer);

        private DbItemMapperBuilderBase<DataTypeRow> Builder => DbItemMapperBuilderBase<DataTypeRow>.CreateInternal(mapper, db.Executer);

        private DataTypeRow Insert(int id, string symbol, int baseTypeId, decimal factor)
        {
            var row = new DataTypeRow { Id = id, Symbol = symbol, BaseTypeId = baseTypeId, ConversionFactor = factor };
            Assert.True(Persister.Save(row));
            return row;
        }

        [Fact]
        public void Saving_a_new_item_inserts_its_row_and_the_builder_maps_it_back()
        {
            // A decimal factor of 0.3048 comes back exactly as written.
            var row = Insert(4, "ft", 1, 0.3048m);

            Assert.False(row.IsNew);
            Assert.Equal("ft", db.Scalar("SELECT symbol FROM data_type WHERE id = 4"));
            var loaded = Builder.Filter(f => f.Where(x => x.Id).IsEqualTo(4)).Get().Single();
            Assert.Equal("ft", loaded.Symbol);
            Assert.Equal(1, loaded.BaseTypeId);
            Assert.Equal(0.3048m, loaded.ConversionFactor);
            Assert.False(loaded.IsNew);
        }

        [Fact]
        public void Saving_a_loaded_item_updates_only_its_own_row_and_an_unchanged_item_writes_nothing()
        {
            Insert(1, "m", 1, 1m);
            Insert(2, "cm", 1, 0.01m);
            var loaded = Builder.Filter(f => f.Where(x => x.Id).IsEqualTo(2)).Get().Single();
            // A freshly loaded item starts with no attributes marked as changed.
            Assert.False(loaded.IsAttributesModified);

            loaded.Symbol = "centimetre";
            Assert.True(loaded.IsAttributesModified);
            Assert.True(Persister.Save(loaded));

            Assert.Equal("centimetre", db.Scalar("SELECT symbol FROM data_type WHERE id = 2"));
            Assert.Equal("m", db.Scalar("SELECT symbol FROM data_type WHERE id = 1"));
            db.Run("UPDATE data_type SET symbol = 'changed elsewhere' WHERE id = 2");
            // The item was already saved and is unchanged, so the save reports success without
            // writing, and the outside change stays.
            Assert.True(Persister.Save(loaded));
            Assert.Equal("changed elsewhere", db.Scalar("SELECT symbol FROM data_type WHERE id = 2"));
        }

        [Fact]
        public void A_failed_update_keeps_the_changes_for_the_next_save()
        {
            Insert(2, "cm", 1, 0.01m);
            var loaded = Builder.Filter(f => f.Where(x => x.Id).IsEqualTo(2)).Get().Single();

            // A cleared symbol fails the update (the column is NOT NULL), so the new base type is not written either.
            loaded.BaseTypeId = 5;
            // The NOT NULL violation comes back from the executer as false instead of an
            // exception.
            loaded.Symbol = null;
            Assert.False(Persister.Save(loaded));
            loaded.Symbol = "centimetre";
            // Base type 5 is still written on this save, which shows that the failed save kept
            // both changes marked as modified.
            Assert.True(Persister.Save(loaded));

            Assert.Equal(5, db.Scalar("SELECT base_type_id FROM data_type WHERE id = 2"));
        }

        [Fact]
        public void Filters_combine_their_conditions_and_sorting_orders_the_result()
        {
            Insert(1, "m", 1, 1m);
            Insert(2, "cm", 1, 0.01m);
            Insert(3, "mm", 1, 0.001m);
            Insert(10, "m2", 10, 1m);

            // Base type 1 with "m" in the symbol gives m, cm and mm, while m2 has base type 10; in
            // descending order "mm" sorts above "m" because "m" is its prefix.
            var lengths = Builder.Filter(f => f.Where(x => x.BaseTypeId).IsEqualTo(1).And(x => x.Symbol).Contains("m"))
                .SortBy(x => x.Symbol, OrderByDirection.Descending).Get().Select(x => x.Symbol).ToList();
            Assert.Equal(new[] { "mm", "m", "cm" }, lengths);

            // In(2, 10) matches 2 and 10, and Id > 2 matches 3 and 10, so the union is 2, 3, 10.
            // There is no SortBy, so the ids are sorted here.
            var some = Builder.Filter(f => f.Where(x => x.Id).In(2, 10).Or(x => x.Id).IsGreaterThan(2)).Get().Select(x => x.Id).OrderBy(x => x);
            Assert.Equal(new[] { 2, 3, 10 }, some);

            // A null filter counts every row: all four inserts.
            Assert.Equal(4, Builder.GetCount(null));
            Assert.Empty(Builder.Filter(f => f.Where(x => x.Symbol).IsEqualTo("ft")).Get());
        }

        [Fact]
        public void Insert_leaves_null_values_out_so_the_column_gets_its_database_default()
        {
            // The null symbol is left out of the insert, so the column default applies, which the
            // assertion shows to be an empty string.
            Insert(5, null, 1, 0.0254m);

            Assert.Equal("", db.Scalar("SELECT symbol FROM data_type WHERE id = 5"));
        }

        [Fact]
        public void The_item_builder_reads_with_attribute_filters_and_a_get_by_key()
        {
            Insert(1, "m", 1, 1m);
            Insert(4, "ft", 1, 0.3048m);
            Insert(10, "m2", 10, 1m);
            var builder = DbItemBuilder<DataTypeRow>.CreateInternal(mapper, db.Executer);

            // Base type 1 and factor below 1: m has a factor of exactly 1 and m2 has base type 10,
            // which leaves only ft.
            var lengths = builder.GetItems(DbFilter.And(new[]
            {
                new DbFilterAttribute(mapper.GetProperty(x => x.BaseTypeId), 1),
                new DbFilterAttribute(mapper.GetProperty(x => x.ConversionFactor), "<", 1m)
            }));

            Assert.Equal("ft", Assert.Single(lengths).Symbol);
            // GetItem looks the row up by key, and a key with no row gives null.
            Assert.Equal("m2", builder.GetItem(10).Symbol);
            Assert.Null(builder.GetItem(7));
        }

        [Fact]
        public void Delete_finds_the_row_by_the_key_last_persisted()
        {
            Insert(1, "m", 1, 1m);
            Insert(4, "ft", 1, 0.3048m);
            var loaded = Builder.Filter(f => f.Where(x => x.Id).IsEqualTo(4)).Get().Single();

            // The in-memory Id changes to 99, yet the delete removes row 4; no row 99 ever
            // existed, so only row 1 is left.
            loaded.Id = 99;
            Assert.True(Persister.Delete(loaded));

            Assert.Equal(1L, db.Scalar("SELECT count(*) FROM data_type"));
            Assert.Equal(0L, db.Scalar("SELECT count(*) FROM data_type WHERE id IN (4, 99)"));
        }

        [Fact]
        public void A_batch_save_reports_a_failed_insert_or_update_even_when_others_succeed()
        {
            Insert(1, "m", 1, 1m);
            // One batch persister saves a whole list, and its result is false if any row fails.
            var batch = new MultiDbItemPersister<DataTypeRow>(mapper, db.Executer);

            // Id 1 is taken, so the first insert fails; the second one goes through.
            Assert.False(batch.Save(new[] { new DataTypeRow { Id = 1, Symbol = "m" }, new DataTypeRow { Id = 2, Symbol = "cm" } }));
            // The failed first insert did not stop the second one.
            Assert.Equal("cm", db.Scalar("SELECT symbol FROM data_type WHERE id = 2"));

            // A cleared symbol fails the one update of both rows (the column is NOT NULL).
            var loaded = Builder.Get().ToList();
            // Both loaded rows get a null symbol, so both need an update that the NOT NULL column
            // rejects.
            loaded.ForEach(x => x.Symbol = null);
            Assert.False(batch.Save(loaded));
        }

        [Fact]
        public void A_relation_attribute_found_at_the_top_level_has_no_context_of_the_relation_searched_before_it()
        {
            // A new factory with only the domain's mapper registrations, independent of any shared
            // instance.
            var mappers = ItemPropertyMapperFactory.CreateNew();
            new global::Domain.DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(mappers);
            var firms = mappers.Get<global::Domain.Firm>();
            var parent = firms.GetPropertyForRelation(x => x.ParentFirm);

            // The parent relation's mapper is searched first (the id starts with its alias) and holds no such id.
            Assert.True(firms.TryGetPropertyWithContextDescriptionRecursiveById(parent.StringId, out var found));
            // The lookup finds the property with the same StringId, but without the relation as a
            // context.
            Assert.Equal(parent.StringId, found.AttributeDefinition.StringId);
            Assert.Empty(found.Contexts);
        }
    }
}
