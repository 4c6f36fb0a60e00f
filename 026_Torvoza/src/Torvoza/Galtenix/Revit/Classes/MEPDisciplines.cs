using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Integration.Components.Concepts;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
	public static class MEPDisciplines
    {
		/// <summary>
		/// Maps a system to a discipline by its runtime type. Any other system type, and also null,
		/// falls through to Unknown.
		/// </summary>
		public static Discipline GetSystemType(this MEPSystem native)
		{
			if (native is ElectricalSystem)
			{
				return Discipline.Electrical;
			}

			if (native is MechanicalSystem)
			{
				return Discipline.Mechanical;
			}

            if (native is PipingSystem)
            {
                return Discipline.Piping;
            }
            
		    return Discipline.Unknown;
		}
	}
}
