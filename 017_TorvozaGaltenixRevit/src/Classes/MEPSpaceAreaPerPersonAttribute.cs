/*
 * Exposes a Revit MEP space's area per person as a custom attribute in the energy analysis group,
 * converting between Revit and Galtenix area units with ProjectUnitConversions on both read and
 * write.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class MEPSpaceAreaPerPersonAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceAreaPerPersonAttribute()
            : base("AreaPerPerson", "Area per Person", LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ENERGY_ANALYSIS), false)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var converter = new ProjectUnitConversions();
            // The object is cast to Space without a check, so callers must pass a space; the Revit
            // double is turned into a decimal before conversion.
            return converter.RevitToGaltenixArea(Convert.ToDecimal(((Space)fromObject).AreaperPerson));
        }

        public override bool SetValueTo(object toObject, object value)
        {
            var converter = new ProjectUnitConversions();
            var valueCalc = Convert.ToDecimal(value);
            var valueDecimal = converter.GaltenixToRevitArea(valueCalc);

            var space = ((Space)toObject);

            // Switches the space to area-based occupancy before writing, just as the
            // number-of-people attribute switches it to person-based. The value left in place when
            // the method returns is the one converted to Revit area units.
            space.OccupancyUnit = OccupancyUnit.Area;
            space.AreaperPerson = Convert.ToDouble(value);

            space.AreaperPerson = Convert.ToDouble(valueDecimal);
            return true;
        }
    }
}
