/*
 * Adds two untyped values, Location and ItemReference, to the base class v.
 */
using System.Windows;
using Vo.Library;
using System.Runtime;
using System.Runtime.InteropServices;
using Vulcan;
using soltaDex;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Summary description for IfcClassificationReference.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IfcClassificationReference : v
	{
		public __Usual Location;
		public __Usual ItemReference;

		/// <summary>
		/// Only the ID, name and project come from the caller; the GUID and description are empty
		/// and the parent id is 0.
		/// </summary>
		public IfcClassificationReference(int nID, string cName, Project oProject)
			: base(nID, "", 0, cName, "", oProject)
		{
		}
	}
}
