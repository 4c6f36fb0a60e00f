/*
 * Reads a single column, NotationValue, from the row as a string and converts it with the explicit
 * IfcLabel cast.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcClassificationNotationFacet : EdmInstance
	{
		public IfcLabel NotationValue { get; private set; }


		protected override void LoadValues(DataRow row)
		{
			this.NotationValue = (IfcLabel)row.Field<string>("NotationValue");
		}
	}
}
