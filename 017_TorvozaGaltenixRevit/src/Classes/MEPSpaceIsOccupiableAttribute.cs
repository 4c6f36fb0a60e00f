/*
 * Reads and writes whether a Revit MEP space is occupiable.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class MEPSpaceIsOccupiableAttribute : AbstractCustomAttributeDefinition
    {
        public override object GetValueFrom(object fromObject)
        {
            return ((Space)fromObject).Occupiable;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            // Any value Convert.ToBoolean accepts, such as "true" or 1, is stored in
            // ROOM_OCCUPIABLE as the integer 1 or 0, after the default occupancy parameter has
            // been set to 0.
            var valueBool = Convert.ToBoolean(value);
            
            var valueInt = valueBool ? 1 : 0;

            var space = ((Space)toObject);
            space.get_Parameter(BuiltInParameter.RBS_SPACE_DEFAULT_OCCUPANCY_PARAM).Set(0);
            space.get_Parameter(BuiltInParameter.ROOM_OCCUPIABLE).Set(valueInt);
            return true;
        }
    }
}
