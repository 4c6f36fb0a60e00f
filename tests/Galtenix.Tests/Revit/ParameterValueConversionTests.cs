/*
 * Checks RevitUnitConverter, with its unit map and value parser, on the parameters of a room.
 * Values written from database units are stored in internal units. They are read back in a
 * requested unit at a given precision and with the document's culture, and unitless values pass
 * through as they are. Shared parameters need the application's SharedParametersFilename set
 * before the shared parameter file can be opened. The last test reaches the internal mapping from
 * attribute type to shared parameter type by reflection.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Galtenix.UnitConversion;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.UnitConversion;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Sync rooms with the database: values cross between the database's units and the model's
    // internal units through the plug-in's unit converter (with its unit map and value parser), on a room
    // of the Revit stand-in's document.
    public class ParameterValueConversionTests
    {
        private readonly RevitUnitConverter converter =
            new RevitUnitConverter(new GaltenixUnitTypesToRevitDisplayUnitTypeMap(), new RevitValueStringParser());

        /// <summary>
        /// Each call creates a group in the shared parameter file and a definition in that group,
        /// then adds the parameter to the element.
        /// </summary>
        private static Parameter SharedParameter(Document doc, Element element, string name, ParameterType type)
        {
            var group = doc.Application.OpenSharedParameterFile().Groups.Create("galteNix");
            return element.AddParameter(group.Definitions.Create(name, type, true));
        }

        /// <summary>
        /// Revit changes a parameter only inside an open transaction, so the write runs between
        /// Start and Commit.
        /// </summary>
        private static void InTransaction(Document doc, System.Action action)
        {
            using (var tx = new Transaction(doc, "sync"))
            {
                tx.Start();
                action();
                tx.Commit();
            }
        }

        [Fact]
        public void A_database_area_is_written_in_internal_units_and_read_back_with_the_documents_decimal_symbol()
        {
            var doc = new Document(new Application { SharedParametersFilename = "galtenix.txt" }, "model");
            var room = new Room(doc);
            var programArea = SharedParameter(doc, room, "Program Area", ParameterType.Area);

            InTransaction(doc, () => Assert.True(converter.SetElementValue(programArea, new ElementValue(25.5m, UnitTypes.SquareMeters))));
            // Area is stored in square feet: 25.5 m² / 0.09290304 m² per ft² ≈ 274.48.
            Assert.Equal(25.5 / 0.09290304, programArea.AsDouble(), 6);

            // The read gets the document's culture after the decimal symbol is switched to a
            // comma, and it must still yield 25.5 at precision 1.
            doc.GetUnits().DecimalSymbol = DecimalSymbol.Comma;
            var read = converter.GetElementValue(programArea, UnitTypes.SquareMeters, doc.GetCultureInfoFor(), 1);

            Assert.Equal(25.5m, read.Value);
            Assert.Equal(UnitTypes.SquareMeters, read.UnitType);
        }

        [Fact]
        public void Model_values_convert_to_the_requested_unit_and_unitless_ones_pass_unchanged()
        {
            var doc = new Document(new Application { SharedParametersFilename = "galtenix.txt" }, "model");
            var room = new Room(doc);
            var seats = SharedParameter(doc, room, "Seats", ParameterType.Number);

            InTransaction(doc, () => converter.SetElementValue(seats, new ElementValue(12, UnitTypes.Meters)));

            // A Number parameter has no unit, so 12 is stored as given even though Meters was
            // passed.
            Assert.Equal(12, seats.AsDouble());
            // 10 ft × 0.3048 = 3.048 m, which rounds to 3.05 at 2 decimals.
            Assert.Equal(3.05m, converter.ConvertValue(10, UnitTypes.Meters, 2).Value);
            Assert.Equal(10.0, converter.ConvertValue(10, UnitTypes.Undefined).Value);
        }

        [Fact]
        public void A_shared_parameter_holds_numbers_kept_as_text_dates_and_images_as_text_and_stored_numbers_as_integers()
        {
            // The plug-in's mapping from attribute to shared parameter type (an internal extension).
            var getRevitParameterType = typeof(RevitSpatialElement).Assembly
                .GetType("Torvoza.Galtenix.Revit.RevitServices.RevitUtilsExtensions").GetMethod("GetRevitParameterType");
            ParameterType TypeFor(AttributeStorageType storage, AttributeDataType data)
            {
                var element = new AttributeConfigurationElement();
                element.SetGaltenixAttributeDefinition(new DbValueAttributeDefinition($"code", "code", false, false, new AttributeType(storage, data)), "code", null, "code");
                return (ParameterType)getRevitParameterType.Invoke(null, new object[] { element });
            }

            // The storage type decides the result: integers stored as text get a Text parameter,
            // only Int storage gets Integer, and date and image attributes become Text.
            Assert.Equal(ParameterType.Text, TypeFor(AttributeStorageType.Text, AttributeDataType.Integer));
            Assert.Equal(ParameterType.Integer, TypeFor(AttributeStorageType.Int, AttributeDataType.Integer));
            Assert.Equal(ParameterType.Text, TypeFor(AttributeStorageType.DateTime, AttributeDataType.DateTime));
            Assert.Equal(ParameterType.Text, TypeFor(AttributeStorageType.Binary, AttributeDataType.Image));
        }
    }
}
