/*
 * Open shell with no columns beyond its connected face set base.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOpenShell : IfcConnectedFaceSet, IfcShell
	{
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
