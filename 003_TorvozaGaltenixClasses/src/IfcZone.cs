/*
 * Represents a zone whose spaces are selected through group assignment instead of decomposition.
 */
using System.Windows;
using Vo.Library;
using System.Runtime;
using System.Runtime.InteropServices;
using soltaDex;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IfcZone : v
	{
		public IfcZone(int nID, string cGUID, int nParentID, string cName, string cDescription, Project oProject)
			: base(nID, cGUID, nParentID, cName, cDescription, oProject)
		{
		}

		public override string _GetSpacesWhereCondition
		{
			get
			{
				string cRet;
				// Uses xpfIndex to find the assignment whose RelatingGroup has this zone's GUID
				// and checks that GUID again. Inside the index argument the quotes are doubled;
				// for GUID abc this gives ''abc''.
				cRet = " HasAssignments[xpfIndex('RelatingGroup.GlobalId=''" + this.cGUID + "''')].RelatingGroup.GlobalId='" + this.cGUID + "' ";
				return cRet;
			}
		}
	}
}
