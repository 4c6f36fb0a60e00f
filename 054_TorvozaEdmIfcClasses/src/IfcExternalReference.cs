/*
 * Abstract base for external references. LoadValues reads Location, Name and ItemReference as text
 * cast to the label and identifier types, without calling a base loader.
 * IfcClassificationReference builds on it.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public abstract partial class IfcExternalReference : EdmInstance, IfcLightDistributionDataSourceSelect, IfcObjectReferenceSelect
	{
		public IfcLabel Location { get; private set; }
		public IfcIdentifier ItemReference { get; private set; }
		public IfcLabel Name { get; private set; }

		protected override void LoadValues(DataRow row)
		{
			this.Location = (IfcLabel)row.Field<string>("Location");
			this.ItemReference = (IfcIdentifier)row.Field<string>("ItemReference");
			this.Name = (IfcLabel)row.Field<string>("Name");
		}
	}
}
