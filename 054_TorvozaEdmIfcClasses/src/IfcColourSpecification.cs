/*
 * Abstract base for colour specifications. Its LoadValues reads only the Name column and does not
 * call a base loader.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcColourSpecification : EdmInstance, IfcColour
	{
		public IfcLabel Name { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			this.Name = (IfcLabel)row.Field<string>("Name");
		}
	}
}
