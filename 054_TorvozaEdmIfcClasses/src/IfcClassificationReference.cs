/*
 * Extends the external reference with a ReferencedSource link. base.LoadValues first fills
 * Location, ItemReference and Name. The ReferencedSource key is then resolved through ObjectStore.
 */
#pragma warning disable 1591
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
	public partial class IfcClassificationReference : IfcExternalReference, IfcClassificationNotationSelect
	{
		private IfcClassification refReferencedSource;
		public IfcClassification ReferencedSource
		{
			get
			{
				if (this.refReferencedSource == null) return null;
				return ObjectStore.Get<IfcClassification>(this.refReferencedSource);
			}
		}


		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// Skipped when the column is DBNull, which leaves ReferencedSource returning null.
			var refReferencedSource_Key = row.Field<int?>("ReferencedSource");
			if (refReferencedSource_Key.HasValue)
				this.refReferencedSource = ObjectStore.Get<IfcClassification>(refReferencedSource_Key.Value);
		}
	}
}
