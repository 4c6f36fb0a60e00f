/*
 * Maps a Revit MEP system to a discipline by its runtime subtype; piping systems count as
 * plumbing, and any other type, including null, falls through to Other.
 */
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Integration.Components.Concepts;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MEPDisciplines 
    {


        public static Discipline GetSystemType(MEPSystem native)
        {
        
            if (native is ElectricalSystem)
                return Discipline.Electrical;
            if (native is MechanicalSystem)
                return Discipline.Mechanical;
            if (native is PipingSystem)
                return Discipline.Plumbing;

            return Discipline.Other;
        }
    }
}
