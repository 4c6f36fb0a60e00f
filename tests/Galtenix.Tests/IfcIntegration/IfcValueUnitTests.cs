using System.Collections.Generic;
using System.Linq;
using Galtenix.Tests.Ifc;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Infrastructure.Units;
using Integration.Concepts;
using Integration.Ifc;
using Integration.Ifc.Model;
using Xunit;

namespace Galtenix.Tests.IfcIntegration
{
    // Model sync, the model side: values written to and read from model objects (049's GetSetIfcValue
    // with its UnitManager) are converted between the program's units and the model's default
    // units.
    public class IfcValueUnitTests
    {
        private static (string, object)[] Columns<T>(params (string Name, object Value)[] values) where T : Instance
        {
            var given = values.ToDictionary(v => v.Name, v => v.Value);
            return typeof(T).GetProperties().Where(p => p.DeclaringType != typeof(Instance))
                .Select(p => (p.Name, given.TryGetValue(p.Name, out var value) ? value : null)).ToArray();
        }

        private static TableStore ModelInMillimetres() => new TableStore()
            .Add(1, "IfcProject", Columns<IfcProject>(("GlobalId", "project"), ("UnitsInContext", 2L)))
            .Add(2, "IfcUnitAssignment", ("Units", 3L))
            .Add(10, "IfcSIUnit", ("UnitType", "LENGTHUNIT"), ("Prefix", "MILLI"), ("Name", "METRE"), ("Dimensions", null))
            .AddAggregate(3, 10)
            .Add(20, "IfcSpace", Columns<IfcSpace>(("GlobalId", "space"), ("Name", "1.01"), ("ElevationWithFlooring", 450.0)));

        [Fact]
        public void Lengths_go_into_the_model_in_its_unit_and_come_back_in_the_requested_one()
        {
            var model = ModelInMillimetres();
            var space = model.GetAll<IfcSpace>().Single();
            var values = new GetSetIfcValue(new UnitManager());
            var elevation = IfcConfigKey.ToKey("ElevationWithFlooring");

            Assert.Equal(0.45, (double)values.GetElementValue(space, UnitTypes.Meters, elevation).Value, 6);
            // Without a requested unit the model's number is given as it stands.
            Assert.Equal(450.0, values.GetElementValue(space, UnitTypes.Undefined, elevation).Value);

            Assert.True(values.SetElementValue(space, new ElementValue(2.4, UnitTypes.Meters), elevation));
            Assert.Equal("set #20.ElevationWithFlooring=2400", model.Writes.Last());
            Assert.Equal(240.0, (double)values.GetElementValue(space, UnitTypes.CentiMeters, elevation).Value, 6);

            // A key that is the attribute's own name reads it too.
            Assert.Equal("1.01", values.GetElementValue(space, "Name").Value);
            // A value without a unit is written as it is.
            values.SetElementValue(space, new ElementValue("1.01a"), IfcConfigKey.ToKey("Name"));
            Assert.Equal("set #20.Name=1.01a", model.Writes.Last());
        }
    }
}
