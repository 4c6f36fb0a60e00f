/*
 * Abstract topological item that reads no columns of its own and passes the row to the
 * representation item loader; IfcConnectedFaceSet builds on it.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcTopologicalRepresentationItem : IfcRepresentationItem
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
