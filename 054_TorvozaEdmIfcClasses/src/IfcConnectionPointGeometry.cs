/*
 * Reads nothing itself; LoadValues passes the row to IfcConnectionGeometry, whose loader reads no
 * columns.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConnectionPointGeometry : IfcConnectionGeometry
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
