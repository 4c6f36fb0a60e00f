/*
 * Reads and writes room parameters through RevitSpatialElement and
 * RevitExternalAttributeDefinition. The constructor replaces the global DI container with one
 * holding a RevitUnitConverter, and Dispose puts the previous container back. The collection
 * attribute keeps this test from running in parallel with other tests of ConfigureCollection. All
 * writes happen in one transaction: a name by built-in id, an area by shared name, and a refused
 * write to a read-only built-in area.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Galtenix.Tests.Infrastructure;
using Galtenix.UnitConversion;
using Infrastructure;
using Infrastructure.Units;
using Integration.Concepts;
using Ninject;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Sync rooms with the database: a room of the Revit stand-in's document as the sync sees it
    // (RevitSpatialElement), its values read and written by attribute definition: built-in parameters by
    // their id, shared ones by name, numbers through the unit converter the plug-in's container holds.
    [Collection(ConfigureCollection.Name)]
    public class RoomValueTests : IDisposable
    {
        /// <summary>
        /// Captured at construction so that Dispose can restore whatever container was active
        /// before.
        /// </summary>
        private readonly global::Infrastructure.Framework.Execution.IContainerBinding previous = global::Infrastructure.DI.Container.Instance;

        public RoomValueTests()
        {
            var kernel = new StandardKernel();
            kernel.Bind<IRevitUnitConverter>().ToConstant(new RevitUnitConverter(new GaltenixUnitTypesToRevitDisplayUnitTypeMap(), new RevitValueStringParser()));
            global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(kernel));
        }

        public void Dispose() => global::Infrastructure.DI.Container.InitContainer(previous);

        [Fact]
        public void Room_values_are_read_and_written_by_definition_and_a_read_only_parameter_is_refused()
        {
            var doc = new Document(new Application { SharedParametersFilename = "galtenix.txt" }, "model");
            // The label joins Number and ROOM_NAME with a space, giving "1.01 Kitchen".
            var room = new Room(doc) { Number = "1.01" };
            room.AddParameter(BuiltInParameter.ROOM_NAME, StorageType.String, "Kitchen");
            room.AddParameter(BuiltInParameter.ROOM_AREA, StorageType.Double, 100.0, isReadOnly: true);
            var shared = doc.Application.OpenSharedParameterFile().Groups.Create("galteNix");
            room.AddParameter(shared.Definitions.Create("Program Area", ParameterType.Area, true));
            var item = new RevitSpatialElement(room);
            var name = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA, false);
            var programArea = new RevitExternalAttributeDefinition("Program Area", BuiltInParameterGroup.PG_DATA, false);
            var area = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA, BuiltInParameterGroup.PG_GEOMETRY, true);
            // Asks for an area back in square meters, rounded to 2 decimals.
            var inSquareMeters = new GetElementValueRequestType(AttributeDataType.Area, UnitTypes.SquareMeters, 2);

            Assert.Equal("1.01 Kitchen", item.Label);
            Assert.Equal("Kitchen", item.GetElementValue(name).Value);
            using (var tx = new Transaction(doc, "sync"))
            {
                tx.Start();
                Assert.True(item.SetElementValue(new ElementValue("Dining"), name));
                Assert.True(item.SetElementValue(new ElementValue(25m, UnitTypes.SquareMeters), programArea));
                // Writing a read-only parameter throws rather than returning false, and the
                // transaction still commits the other two writes.
                Assert.Throws<global::Torvoza.Galtenix.GaltenixException>(() => item.SetElementValue(new ElementValue(5m, UnitTypes.SquareMeters), area));
                tx.Commit();
            }

            Assert.Equal("Dining", room.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            // 25 m² goes through the converter to internal units and back again, ending at 25.
            Assert.Equal(25m, item.GetElementValue(programArea, inSquareMeters).Value);
            // The refused write left the stored 100.0 unchanged.
            Assert.Equal(100.0, room.get_Parameter(BuiltInParameter.ROOM_AREA).AsDouble());
        }
    }
}
