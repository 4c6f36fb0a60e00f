/*
 * Gives document references a read-only inverse collection of document information records, loaded
 * from the ReferenceToDocument column after the external reference's own columns.
 */
using System;
using System.Data;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype Select: IfcDocumentSelect
	/// </summary>
	public class IfcDocumentReference : IfcExternalReference, IfcDocumentSelect
	{
		/// <summary>
		/// Inverse attribute: ReferenceToDocument
		/// </summary>
		private Aggregate<IfcDocumentInformation> invAggReferenceToDocument = null;
		public Aggregate<IfcDocumentInformation> ReferenceToDocument
		{
			get
			{
				if (invAggReferenceToDocument == null) return null; else
				return ObjectStore.Get<Aggregate<IfcDocumentInformation>>(invAggReferenceToDocument);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			Int64? invAggReferenceToDocumentValue = row.Field<Int64?>("ReferenceToDocument");
			// A null column leaves the field null, which the getter reports as null; a present id
			// is looked up as an aggregate through ObjectStore.Get.
			if (invAggReferenceToDocumentValue != null)
				invAggReferenceToDocument = ObjectStore.Get<Aggregate<IfcDocumentInformation>>((long)(int)invAggReferenceToDocumentValue,false,null);
		}
	}
}
