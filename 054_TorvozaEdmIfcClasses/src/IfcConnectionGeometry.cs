/*
 * Abstract root of the connection geometries. Its LoadValues reads no columns and calls no base
 * loader.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcConnectionGeometry : EdmInstance
	{
		protected override void LoadValues(DataRow row)
		{
		}
	}
}
