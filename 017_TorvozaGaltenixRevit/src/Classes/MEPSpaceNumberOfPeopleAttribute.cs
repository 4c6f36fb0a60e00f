/*
 * Reads and writes the number of people in a Revit MEP space, listed in the energy analysis group,
 * with no unit conversion.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class MEPSpaceNumberOfPeopleAttribute : AbstractCustomAttributeDefinition
    {
        public MEPSpaceNumberOfPeopleAttribute()
            : base("NumberOfPeople", "Number Of People", LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ENERGY_ANALYSIS), false)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            return ((Space)fromObject).NumberofPeople;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            var valueDecimal = Convert.ToDouble(value);

            var space = ((Space)toObject);

            // Switches occupancy to person-based before storing the count. A value such as "12"
            // becomes the double 12.0 and is held as NumberofPeople.
            space.OccupancyUnit = OccupancyUnit.Person;
            space.NumberofPeople = valueDecimal;
            return true;
        }
    }
}
