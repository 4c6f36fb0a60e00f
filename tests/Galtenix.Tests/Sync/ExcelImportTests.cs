/*
 * Each test gets a fresh service kernel, with the domain's property mappers registered and an
 * attributes factory built over the Firm mapper and the kernel's SQL executer. It then pairs
 * spreadsheet columns with Firm properties, pushes in-memory rows through a new ImporterService
 * for a user holding only the given firm rights, and checks the outcome with SQL against the
 * supplier table. The last test calls the occurrence validators directly with a stub product
 * service instead of going through the importer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Galtenix.Tests.Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import;
using Integration.Concepts.Import.CompanyImporter;
using Integration.Concepts.Import.Data;
using Xunit;

namespace Galtenix.Tests.Sync
{
    // Firms imported and updated from spreadsheet rows through 046's importer, with the
    // attributes the company import offers (CompanyImportAttributesFactory), the permission
    // validator and persister the client binds for it, saved in PostgreSQL.
    public class ExcelImportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each test, so each test has its own
        /// kernel, and Dispose releases it afterwards.
        /// </summary>
        private readonly DomainServiceKernel domain = new DomainServiceKernel();
        private readonly IItemPropertyMapper<Firm> mapper;
        private readonly CompanyImportAttributesFactory attributes;

        public ExcelImportTests()
        {
            var factory = domain.Get<IItemPropertyMapperFactory>();
            // The domain mappers are registered before factory.Get<Firm>() is called, so the Firm
            // mapper is requested from a factory that already holds the registration.
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(factory);
            mapper = factory.Get<Firm>();
            var executer = domain.Get<ISqlExecuter>();
            // Column and the update-key lookups both get their attributes from this factory, so
            // they see the same descriptors.
            attributes = new CompanyImportAttributesFactory(mapper, new ItemPropertyMapperAttributeDescriptorBuilder<Firm>(mapper),
                new ImportAttributeUtils(executer), executer);
        }

        public void Dispose() => domain.Dispose();

        /// <summary>
        /// A new service, persister and user are built on each call; the tests differ only in the
        /// firm rights they pass.
        /// </summary>
        private ImporterService<Firm> Importer(PermissionLevel firmRights) => new ImporterService<Firm>(new CompanyPermissionRightsValidator(),
            new ImportPersister<Firm>(DbItemMapperManager.GetInstance<Firm>(), domain.Get<ISqlExecuter>()), new FirmUser(firmRights));

        /// <summary>
        /// Looks up the import attribute the factory offers for a mapper property and pairs it with
        /// a column letter; cells are matched to it through that letter.
        /// </summary>
        private ImportConfigurationElement Column(string column, IAttributeDefinition definition) =>
            new ImportConfigurationElement(attributes.Get(definition), new ColumnDefinition(column));

        /// <summary>
        /// Rows are numbered from 2 (i + 2), so the second row is row 3. Cells are paired with
        /// column names by position, so a row with more cells than names throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static DataTable Rows(string[] columns, params object[][] rows) =>
            new DataTable(rows.Select((cells, i) => new DataRow(i + 2, cells.Select((v, c) => new CellData(v, new ColumnDefinition(columns[c]))).ToList())));

        /// <summary>
        /// Returns one column of the supplier row with the given name. The test that keeps a row
        /// out relies on this returning null when no supplier has that name.
        /// </summary>
        private object Firm(string column, string name) => domain.Scalar($"SELECT {column} FROM supplier WHERE name = '{name}'");

        [Fact]
        public void Rows_become_saved_firms()
        {
            var config = new ImportConfiguration(new[] { Column("A", mapper.GetProperty(x => x.Name)), Column("B", mapper.GetProperty(x => x.EmailAddress)) });

            // The name " Acme " is looked up later as 'Acme', so it is stored trimmed. Bolt's null
            // email still counts: both rows are saved, and AffectedRows is 2.
            var result = Importer(PermissionLevel.Write).Import(Rows(new[] { "A", "B" }, new object[] { " Acme ", "post@acme.test" }, new object[] { "Bolt", null }),
                config, new EmptyImportSession<Firm>(), new ImportLogger(), () => new Firm());

            Assert.False(result.HasErrors);
            Assert.Equal(2, result.AffectedRows);
            Assert.Equal("post@acme.test", Firm("email", "Acme"));
            Assert.Equal(2L, domain.Scalar("SELECT count(*) FROM supplier"));
        }

        [Fact]
        public void Update_finds_firms_by_name_sets_the_parent_by_name_and_reports_unknown_keys_per_cell()
        {
            // Seeds the firm to update and the firm to use as its parent directly in SQL, outside
            // the importer.
            domain.Run("INSERT INTO supplier (name, email) VALUES ('Acme', 'old@acme.test'), ('Holding', NULL)");
            // Single throws unless exactly one key-eligible attribute has the Name definition, so
            // this also checks that the factory offers the name as an update key.
            var key = attributes.GetAttributesToUseAsKeyForUpdate().Single(a => a.AttributeDefinition.StringId == mapper.GetProperty(x => x.Name).StringId);
            // Column A is the key that finds the firm; B overwrites its email, and C sets its
            // parent by the parent firm's name.
            var config = new UpdateConfiguration(new[] { Column("B", mapper.GetProperty(x => x.EmailAddress)), Column("C", mapper.GetProperty(x => x.ParentFirm.Name)) },
                new ImportConfigurationElement(key, new ColumnDefinition("A")));

            // The second row's key "Nobody" matches no supplier. It is row 3, so its error points
            // at cell A3.
            var result = Importer(PermissionLevel.Write).Update(Rows(new[] { "A", "B", "C" },
                new object[] { "Acme", "new@acme.test", "Holding" },
                new object[] { "Nobody", "x@y.test", null }), config, new EmptyImportSession<Firm>(), new ImportLogger());

            Assert.Equal("new@acme.test", Firm("email", "Acme"));
            // Shows the parent was resolved by name: Acme's parent_id equals Holding's
            // supplier_id.
            Assert.Equal(Firm("supplier_id", "Holding"), Firm("parent_id", "Acme"));
            var error = Assert.Single(result.Errors);
            Assert.Contains("Nobody", error.Error.ErrorMessage);
            // The error context holds the column and the row, so the offending cell can be named
            // in spreadsheet form.
            Assert.Equal("A3", ((ImportDataContext)error.Context).Column.Column + ((ImportDataContext)error.Context).Row.RowNumber);
        }

        [Fact]
        public void A_user_without_firm_rights_changes_nothing_and_each_row_says_why()
        {
            domain.Run("INSERT INTO supplier (name, email) VALUES ('Acme', 'old@acme.test')");
            var key = attributes.GetAttributesToUseAsKeyForUpdate().Single(a => a.AttributeDefinition.StringId == mapper.GetProperty(x => x.Name).StringId);
            var config = new UpdateConfiguration(new[] { Column("B", mapper.GetProperty(x => x.EmailAddress)) }, new ImportConfigurationElement(key, new ColumnDefinition("A")));

            // With only Read firm rights, the update of a row whose key exists is refused by the
            // validator.
            var result = Importer(PermissionLevel.Read).Update(Rows(new[] { "A", "B" }, new object[] { "Acme", "new@acme.test" }),
                config, new EmptyImportSession<Firm>(), new ImportLogger());

            // Nothing is affected, the single error names the row's key, and the stored email
            // stays the old value.
            Assert.Empty(result.AffectedItems);
            Assert.Contains("Acme", Assert.Single(result.Errors).Error.ErrorMessage);
            Assert.Equal("old@acme.test", Firm("email", "Acme"));
        }

        [Fact]
        public void A_cell_the_attribute_cannot_take_keeps_its_row_out_and_the_other_rows_in()
        {
            var config = new ImportConfiguration(new[] { Column("A", mapper.GetProperty(x => x.Name)), Column("B", mapper.GetProperty(x => x.ParentFirm.Name)) });
            // Holding is inserted after the configuration is built but before Import, so the
            // parent name is looked up during the import.
            domain.Run("INSERT INTO supplier (name) VALUES ('Holding')");

            // Only Bolt's parent cell names a missing firm. That error keeps Bolt out while Acme
            // is still saved with Holding as its parent.
            var result = Importer(PermissionLevel.Write).Import(Rows(new[] { "A", "B" }, new object[] { "Acme", "Holding" }, new object[] { "Bolt", "No such parent" }),
                config, new EmptyImportSession<Firm>(), new ImportLogger(), () => new Firm());

            Assert.Equal("Acme", Assert.Single(result.AffectedItems).Name);
            Assert.Contains("No such parent", Assert.Single(result.Errors).Error.ErrorMessage);
            Assert.Null(Firm("supplier_id", "Bolt"));
            Assert.Equal(Firm("supplier_id", "Holding"), Firm("parent_id", "Acme"));
        }

        // An occurrence row (import by classification number) whose named article is one of the
        // classification's articles, with product columns: the product is looked up for that article.
        [Fact]
        public void A_new_occurrence_keeping_its_allowed_article_gets_the_product_the_row_names()
        {
            // Article 5 is the only allowed article; HasProduct and ProductName make the
            // validators look up "Lamp 60" for the occurrence's article.
            var options = new Integration.Concepts.Import.OccurrenceImporter.ComponentOccurrenceOptions
            {
                AllowedArticles = new[] { new Article { Id = 5 } }, HasProduct = true, ProductName = "Lamp 60"
            };
            var products = new Products();
            var component = new Occurrence { Article = new Article { Id = 5 }, ArticleId = 5 };
            var system = new Occurrence { Article = new Article { Id = 5 }, ArticleId = 5 };

            // Both validators get null for their second argument and still accept the occurrence.
            Assert.True(new Integration.Concepts.Import.OccurrenceImporter.ComponentOccurrenceByClassificationToSaveValidator(options, null, products)
                .ValidateItemToSave(component, null, new ImportLogger()));
            Assert.True(new Integration.Concepts.Import.OccurrenceImporter.SystemComponentOccurrenceByClassificationToSaveValidator(options, null, products)
                .ValidateItemToSave(system, null, new ImportLogger()));

            // The stub returns the product with Id 9 only for "Lamp 60" on article 5, so both
            // occurrences took the product found for their own article, and the article stays 5.
            Assert.Equal(new int?[] { 9, 9 }, new[] { component.ProductId, system.ProductId });
            Assert.Equal(5, component.ArticleId);
        }

        /// <summary>
        /// Finding returns a product only for that name and article, and null otherwise. Creating
        /// throws, so the test fails if a validator creates a product instead of finding one.
        /// </summary>
        private sealed class Products : global::Domain.Services.Products.IProductCreateService
        {
            public Product FindProductBy(string name, string number, string supplier, string manufacturer, int articleId) =>
                name == "Lamp 60" && articleId == 5 ? new Product { Id = 9, Name = name, ArticleId = articleId } : null;
            public Product CreateWithSupplierAndManufacturer(Product product, string supplierName, string manufacturerName) => throw new InvalidOperationException();
        }

        /// <summary>The importing user; only the firm rights matter to the company import.</summary>
        private sealed class FirmUser : IUserPermission
        {
            public FirmUser(PermissionLevel firmRights) => FirmRights = firmRights;
            public PermissionLevel FirmRights { get; }
            /// <summary>
            /// Every other right is None, every flag false and no list editable, so any permission
            /// check other than the firm rights would deny.
            /// </summary>
            public bool IsAdmin => false;
            public bool IsAddonAdmin => false;
            public bool IsGuest => false;
            public PermissionLevel EquipmentRights => PermissionLevel.None;
            public PermissionLevel DefaultEquipmentRights => PermissionLevel.None;
            public PermissionLevel RoomRights => PermissionLevel.None;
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
