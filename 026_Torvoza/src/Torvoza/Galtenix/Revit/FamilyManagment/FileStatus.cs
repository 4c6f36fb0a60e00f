using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Diagnostics.Tracing;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
	/// <summary>
    /// Represents if a family already exists in galtenix or not
	/// </summary>
	public enum FileStatus
	{
        /// <summary>
        /// Exists, Missing or NotUnique, the last meaning more than one match was found.
        /// </summary>
        Exists,
        Missing,
        NotUnique
	}
}
