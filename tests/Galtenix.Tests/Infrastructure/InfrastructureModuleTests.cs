/*
 * A kernel built from InfrastructureModule resolves IUnitTypeManager to a UnitTypeManager whose
 * units come from whatever IUnitTypeInfoLoader is bound; here that loader maps data_type rows
 * through DataTypeRowMapper.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Configuration;
using Infrastructure.ORM;
using Infrastructure.Units;
using Ninject;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // The program wires the infrastructure through Ninject: InfrastructureModule binds
    // IUnitTypeManager, the client module binds the loader that reads the data_type table.
    public class InfrastructureModuleTests
    {
        private sealed class DataTypeTableLoader : IUnitTypeInfoLoader
        {
            private readonly TestDatabase db;

            public DataTypeTableLoader(TestDatabase db)
            {
                this.db = db;
            }

            /// <summary>
            /// Every row is read, and ToList materializes them while the database is still open.
            /// </summary>
            public IEnumerable<UnitTypeInfo> Load() =>
                DbItemMapperBuilderBase<DataTypeRow>.CreateInternal(new DataTypeRowMapper(), db.Executer).Get()
                    .Select(row => new UnitTypeInfo(row.Id, row.Symbol, row.BaseTypeId, row.ConversionFactor)).ToList();
        }

        [Fact]
        public void The_unit_type_manager_resolved_from_the_kernel_knows_the_units_of_the_database()
        {
            using (var db = new TestDatabase())
            {
                // Two units are inserted; square metres is not among them.
                db.Run("INSERT INTO data_type (id, symbol, base_type_id, conversion_factor) VALUES (1, 'm', 1, 1), (4, 'ft', 1, 0.3048)");
                var kernel = new StandardKernel(new InfrastructureModule());
                kernel.Bind<IUnitTypeInfoLoader>().ToConstant(new DataTypeTableLoader(db));

                var manager = kernel.Get<IUnitTypeManager>();

                Assert.IsType<UnitTypeManager>(manager);
                Assert.Equal("ft", manager.GetUnitTypeInfo(UnitTypes.Feet).Symbol);
                Assert.Equal(0.3048m, manager.GetUnitTypeInfo(UnitTypes.Feet).ConversionFactory);
                // A unit missing from the table yields null rather than an exception.
                Assert.Null(manager.GetUnitTypeInfo(UnitTypes.SquareMeters));
                // The manager is not a singleton: each resolve builds and loads a new one.
                Assert.NotSame(manager, kernel.Get<IUnitTypeManager>());
            }
        }
    }
}
