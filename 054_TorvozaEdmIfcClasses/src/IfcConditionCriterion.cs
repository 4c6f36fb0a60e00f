/*
 * Adds no columns of its own; loading forwards the row unchanged to the IfcControl loader.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConditionCriterion : IfcControl
	{
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
		}
	}
}
