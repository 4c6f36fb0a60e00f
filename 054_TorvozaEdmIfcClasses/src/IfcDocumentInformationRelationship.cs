/*
 * Relationship record with a type label, one relating document and an aggregate of related
 * documents, loaded straight from its row with no base loading.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDocumentInformationRelationship : EdmInstance
    {
        private IfcDocumentInformation refRelatingDocument;
        private EdmAggregate<IfcDocumentInformation> aggRelatedDocuments;

        public IfcLabel RelationshipType { get; private set; }
        /// <summary>
        /// Both links are fetched from ObjectStore by id at load and passed through ObjectStore.Get
        /// again on each read. A DBNull id leaves the getter returning null.
        /// </summary>
        public IfcDocumentInformation RelatingDocument { get { return refRelatingDocument == null ? null : ObjectStore.Get<IfcDocumentInformation>(refRelatingDocument); } }
        public EdmAggregate<IfcDocumentInformation> RelatedDocuments { get { return aggRelatedDocuments == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentInformation>>(aggRelatedDocuments); } }


        protected override void LoadValues(DataRow row)
        {
            RelationshipType = row.Field<string>("RelationshipType");
            // The relating and related links are read independently, so either may be missing.
            var refRelatingDocument_Id = row.Field<int?>("RelatingDocument");

            if (refRelatingDocument_Id.HasValue)
                refRelatingDocument = ObjectStore.Get<IfcDocumentInformation>(refRelatingDocument_Id.Value, false);
            var aggRelatedDocuments_Id = row.Field<int?>("RelatedDocuments");

            if (aggRelatedDocuments_Id.HasValue)
                aggRelatedDocuments = ObjectStore.Get<EdmAggregate<IfcDocumentInformation>>(aggRelatedDocuments_Id.Value, false);
        }
    }
}
