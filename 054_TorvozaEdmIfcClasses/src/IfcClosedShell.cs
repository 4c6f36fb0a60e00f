/*
 * Adds no columns of its own; LoadValues forwards the row to the connected face set loader, which
 * reads CfsFaces.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcClosedShell : IfcConnectedFaceSet, IfcShell
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
