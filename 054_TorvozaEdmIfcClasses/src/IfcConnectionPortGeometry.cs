/*
 * Loads a port connection geometry whose only data is the ProfileOfPort link.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcConnectionPortGeometry : IfcConnectionGeometry
	{
		/// <summary>
		/// Keeps only the key inside an EdmUnknown at load time. The IfcProfileDef type is supplied
		/// when ProfileOfPort is read, and a missing key makes the getter return null.
		/// </summary>
		private EdmUnknown refProfileOfPort;
		public IfcProfileDef ProfileOfPort
		{
			get
			{
				if (this.refProfileOfPort == null) return null;
				return ObjectStore.Get<IfcProfileDef>(this.refProfileOfPort);
			}
		}


		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var refProfileOfPort_Key = row.Field<int?>("ProfileOfPort");
			if (refProfileOfPort_Key.HasValue)
				this.refProfileOfPort = new EdmUnknown(refProfileOfPort_Key.Value);
		}
	}
}
