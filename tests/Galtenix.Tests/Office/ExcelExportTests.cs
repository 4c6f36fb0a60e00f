/*
 * Runs a saved Excel export end to end against a real database schema and checks the workbook it
 * produces. The constructor registers the domain property mappers, binds the generic mapper
 * interface to the mapper factory, loads the controls module and switches the static container to
 * this kernel; Dispose restores the previous container. The collection attribute keeps these tests
 * from running in parallel with others in that collection while the container is switched. The
 * nested Sheet receives everything the export writes and saves the workbook to a temp file at the
 * moment it would be shown, and Errors collects the reported messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Domain;
using Domain.Services;
using Domain.Services.ExcelExports;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Configuration;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office;
using Ninject;
using System.Reflection;
using Xunit;
using File = System.IO.File;
using NameToTypeMapping = Domain.NameToTypeMapping;
using Container = Infrastructure.DI.Container;
using ContainerFactory = Infrastructure.Framework.Ninject.ContainerFactory;

namespace Galtenix.Tests.Office
{
    // A saved Excel export (pages of data sources: item type, filter, columns) runs through 052's
    // ExcelExportService; each data source's exporter comes from the container (as ExcelExportFactory
    // resolves it) and writes into the spreadsheet writer. The workbook the user would be shown is saved
    // and read back.
    [Collection(ConfigureCollection.Name)]
    public sealed class ExcelExportTests : IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();
        private readonly string path = Path.Combine(Path.GetTempPath(), "galtenix-export-" + Guid.NewGuid().ToString("N") + ".xlsx");
        private readonly Sheet sheet;
        private readonly Errors errors = new Errors();
        /// <summary>
        /// Captured at construction so that Dispose can put the previous container back after this
        /// test's kernel has replaced it.
        /// </summary>
        private readonly global::Infrastructure.Framework.Execution.IContainerGet previous = Container.BypassIoC();

        public ExcelExportTests()
        {
            var mappers = services.Get<IItemPropertyMapperFactory>();
            // The property mappers the program registers at start (012's registration).
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(mappers);
            // Resolves IItemPropertyMapper<Firm> and the like by asking the already populated
            // factory for the requested generic argument, so every consumer gets the registered
            // mappers.
            services.Kernel.Bind(typeof(IItemPropertyMapper<>)).ToMethod(c => mappers.Get(c.GenericArguments[0]));
            services.Kernel.Load(new ControlsNinjectModule());
            // This must come after all the bindings, because from here on any code that reaches
            // the container statically sees this kernel.
            Container.InitContainer(ContainerFactory.Create(services.Kernel));
            sheet = new Sheet(path);
        }

        public void Dispose()
        {
            Container.InitContainer((global::Infrastructure.Framework.Execution.IContainerBinding)previous);
            services.Dispose();
            if (File.Exists(path)) File.Delete(path);
        }

        // The spreadsheet target: Excel (the COM wrapper over the Office stand-in); what it would show
        // the user is saved.
        private sealed class Sheet : ExcelWrapperBase, ICurrentSpreadSheetWrapper
        {
            private readonly string path;

            public Sheet(string path)
            {
                this.path = path;
                // Keeps the workbook out of the user's hands, so the test can save it itself.
                AllowUserControl = false;
            }

            public bool Shown { get; private set; }
            public SpreadSheetTarget CurrentTarget { get; set; } = SpreadSheetTarget.COM;
            public string CurrentTargetAsString { get; set; }
            public ISpreadSheet GetCurrent() => this;
            /// <summary>
            /// Every target resolves to this same instance, so whatever spreadsheet the export asks
            /// for, its writes land here.
            /// </summary>
            public ISpreadSheet Get(SpreadSheetTarget target) => this;
            public ISpreadSheet Get(string target) => this;

            public override void ShowExcel()
            {
                Shown = true;
                // The application object is a private field of the base class, read by reflection
                // and called through dynamic; saving the active workbook captures what the user
                // would have been shown.
                dynamic app = typeof(ExcelWrapperBase).GetField("excelApp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
                app.ActiveWorkbook.SaveAs(path);
            }
        }

        private sealed class Errors : IErrorPresenter
        {
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Only the message is kept; the title and details are ignored.
            /// </summary>
            public void PresentError(string title, string message, string details) => Messages.Add(message);
        }

        private ExcelExportService Service() =>
            new ExcelExportService(new Lazy<IErrorPresenter>(() => errors), services.Get<IExcelExportFileService>(), sheet);

        private static ExcelExport Export(params ExcelExportDataSource[] sources)
        {
            // One page named Firms whose content starts at cell A1; each source is listed on the
            // page and is also pointed back at it.
            var page = new ExcelExportPage { Id = 1, SheetName = "Firms", StartingRow = 1, StartingColumn = 1, Position = 1, DataSources = sources.ToList() };
            foreach (var source in sources) source.Page = page;
            return new ExcelExport { Id = 1, Name = "Firm list", Pages = new List<ExcelExportPage> { page } };
        }

        private string Column<TProperty>(System.Linq.Expressions.Expression<Func<Firm, TProperty>> property) =>
            "s|" + ((IItemPropertyMapper<Firm>)services.Get<IItemPropertyMapperFactory>().Get(typeof(Firm))).GetProperty(property).StringId;

        [Fact]
        public void An_export_writes_its_header_and_one_row_per_item_on_its_sheet()
        {
            foreach (var firm in new[] { new Firm { Name = "Builders", OrganizationNumber = "992" }, new Firm { Name = "Acme", OrganizationNumber = "991" } })
                Assert.True(services.Get<IDbItemPersister<Firm>>().Save(firm));
            // A composite filter with no child factories, serialized for Firm, selects every saved
            // firm.
            var allFirms = new SerializedFilter(typeof(Firm), new CompositeDbFilterFactory(new List<IFilterFactory>(), true)).ToString();
            var source = new ExcelExportDataSource
            {
                Name = "Firms",
                TargetTypeName = NameToTypeMapping.GetNameForType(typeof(Firm)),
                Filter = allFirms,
                Columns = new[] { Column(f => f.OrganizationNumber), Column(f => f.Name), "f|checked" }
            };

            Service().Run(Export(source));

            Assert.Empty(errors.Messages);
            Assert.True(sheet.Shown);
            using (var workbook = new XLWorkbook(path))
            {
                var ws = workbook.Worksheet("Firms");
                // The "f|checked" column's header is written in quotes, while its data cells hold
                // the bare text.
                Assert.Equal("\"checked\"", ws.Cell(1, 3).GetString());
                var rows = Enumerable.Range(2, 2).Select(r => new[] { ws.Cell(r, 1).GetString(), ws.Cell(r, 2).GetString(), ws.Cell(r, 3).GetString() }).ToList();
                // Acme comes out before Builders, not in the order the firms were saved. The
                // header takes row 1, so data fills rows 2 and 3, and the empty row 4 shows there
                // are exactly two rows.
                Assert.Equal(new[] { new[] { "991", "Acme", "checked" }, new[] { "992", "Builders", "checked" } }, rows);
                Assert.True(ws.Cell(4, 1).IsEmpty());
            }
        }

        // Nothing is started while a data source has no columns or no item type; all of them are named.
        [Fact]
        public void A_misconfigured_data_source_stops_the_export_and_is_reported()
        {
            var noColumns = new ExcelExportDataSource { Name = "Empty", TargetTypeName = NameToTypeMapping.GetNameForType(typeof(Firm)), Columns = new string[0] };
            var noType = new ExcelExportDataSource { Name = "Untyped", Columns = new[] { "f|x" } };

            // The two sources are wrong in different ways: one has a type but no columns, the
            // other has columns but no type.
            Service().Run(Export(noColumns, noType));

            Assert.False(sheet.Shown);
            Assert.False(sheet.IsStarted);
            var message = Assert.Single(errors.Messages);
            // A single message lists one line per faulty source, each beginning with the source
            // name and ": ", in page order.
            Assert.Equal(new[] { "Empty: ", "Untyped: " }, message.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(line => line.Substring(0, line.IndexOf(':') + 2)));
        }
    }
}
