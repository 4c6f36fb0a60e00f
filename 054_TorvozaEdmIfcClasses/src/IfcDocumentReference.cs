/*
 * Document reference that, after the external reference base loads, keeps an optional aggregate of
 * IfcDocumentInformation looked up by the id in ReferenceToDocument.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDocumentReference : IfcExternalReference, IfcDocumentSelect
    {
        private EdmAggregate<IfcDocumentInformation> invAggReferenceToDocument;

        public EdmAggregate<IfcDocumentInformation> ReferenceToDocument { get { return invAggReferenceToDocument == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentInformation>>(invAggReferenceToDocument); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggReferenceToDocument_Id = row.Field<int?>("ReferenceToDocument");

            // No id means ReferenceToDocument returns null, not an empty aggregate.
            if (aggReferenceToDocument_Id.HasValue)
                invAggReferenceToDocument = ObjectStore.Get<EdmAggregate<IfcDocumentInformation>>(aggReferenceToDocument_Id.Value, false);
        }
    }
}
