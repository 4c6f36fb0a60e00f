/*
 * Adds no columns of its own; loading forwards the row to the construction resource loader.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConstructionEquipmentResource : IfcConstructionResource
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
