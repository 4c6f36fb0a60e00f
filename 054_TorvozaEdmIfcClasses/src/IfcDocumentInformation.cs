/*
 * Document metadata record that is loaded in one pass from a data row. The row supplies seven text
 * values, two enums parsed by name, and seven optional links to other store objects. Each link is
 * held in a private field that is looked up by id during loading. The public getters return null
 * for an absent link; otherwise they pass the stored object back through ObjectStore.Get on each
 * read. Two further aggregates, IsPointedTo and IsPointer, hold IfcDocumentInformationRelationship
 * objects. LoadValues reads only this row's columns and does not call a base version.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDocumentInformation : EdmInstance, IfcDocumentSelect
    {
        /// <summary>
        /// Private fields hold the objects fetched at load. The public getters below expose them
        /// only through ObjectStore, never the fields themselves.
        /// </summary>
        private EdmAggregate<IfcDocumentReference> aggDocumentReferences;
        private EdmAggregate<IfcActorSelect> aggEditors;
        private IfcDateAndTime refCreationTime;
        private IfcDateAndTime refLastRevisionTime;
        private IfcDocumentElectronicFormat refElectronicFormat;
        private IfcCalendarDate refValidFrom;
        private IfcCalendarDate refValidUntil;
        /// <summary>
        /// The inv-prefixed fields are filled from the IsPointedTo and IsPointer columns in the
        /// same way as the forward links.
        /// </summary>
        private EdmAggregate<IfcDocumentInformationRelationship> invAggIsPointedTo;
        private EdmAggregate<IfcDocumentInformationRelationship> invAggIsPointer;

        public IfcIdentifier DocumentId { get; private set; }
        public IfcLabel Name { get; private set; }
        public IfcText Description { get; private set; }
        public IfcText Purpose { get; private set; }
        public IfcText IntendedUse { get; private set; }
        public IfcText Scope { get; private set; }
        public IfcLabel Revision { get; private set; }
        /// <summary>
        /// Enum properties have no null state. An empty column leaves them at the enum default,
        /// which cannot be told apart from a row that names that member.
        /// </summary>
        public IfcDocumentConfidentialityEnum Confidentiality { get; private set; }
        public IfcDocumentStatusEnum Status { get; private set; }
        public EdmAggregate<IfcDocumentReference> DocumentReferences { get { return aggDocumentReferences == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentReference>>(aggDocumentReferences); } }
        public EdmAggregate<IfcActorSelect> Editors { get { return aggEditors == null ? null : ObjectStore.Get<EdmAggregate<IfcActorSelect>>(aggEditors); } }
        /// <summary>
        /// A null field means the column was DBNull at load, so the getter returns null without
        /// touching ObjectStore.
        /// </summary>
        public IfcDateAndTime CreationTime { get { return refCreationTime == null ? null : ObjectStore.Get<IfcDateAndTime>(refCreationTime); } }
        public IfcDateAndTime LastRevisionTime { get { return refLastRevisionTime == null ? null : ObjectStore.Get<IfcDateAndTime>(refLastRevisionTime); } }
        public IfcDocumentElectronicFormat ElectronicFormat { get { return refElectronicFormat == null ? null : ObjectStore.Get<IfcDocumentElectronicFormat>(refElectronicFormat); } }
        public IfcCalendarDate ValidFrom { get { return refValidFrom == null ? null : ObjectStore.Get<IfcCalendarDate>(refValidFrom); } }
        public IfcCalendarDate ValidUntil { get { return refValidUntil == null ? null : ObjectStore.Get<IfcCalendarDate>(refValidUntil); } }
        public EdmAggregate<IfcDocumentInformationRelationship> IsPointedTo { get { return invAggIsPointedTo == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentInformationRelationship>>(invAggIsPointedTo); } }
        public EdmAggregate<IfcDocumentInformationRelationship> IsPointer { get { return invAggIsPointer == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentInformationRelationship>>(invAggIsPointer); } }


        protected override void LoadValues(DataRow row)
        {
            // Text columns convert implicitly to the wrapper types, and DBNull cells hand null
            // strings to those conversions.
            DocumentId = row.Field<string>("DocumentId");
            Name = row.Field<string>("Name");
            Description = row.Field<string>("Description");
            Purpose = row.Field<string>("Purpose");
            IntendedUse = row.Field<string>("IntendedUse");
            Scope = row.Field<string>("Scope");
            Revision = row.Field<string>("Revision");
            // Parsing is by name and case-sensitive, so a value that differs from a member only in
            // case throws ArgumentException.
            var enumConfidentiality = row.Field<string>("Confidentiality");

            if (!String.IsNullOrEmpty(enumConfidentiality))
                Confidentiality = (IfcDocumentConfidentialityEnum)Enum.Parse(typeof(IfcDocumentConfidentialityEnum), enumConfidentiality);
            
            var enumStatus = row.Field<string>("Status");

            if (!String.IsNullOrEmpty(enumStatus))
                Status = (IfcDocumentStatusEnum)Enum.Parse(typeof(IfcDocumentStatusEnum), enumStatus);
            
            // Each link column holds an integer id or DBNull. Only a present id triggers an
            // ObjectStore lookup, so absent links stay null.
            var aggDocumentReferences_Id = row.Field<int?>("DocumentReferences");

            if (aggDocumentReferences_Id.HasValue)
                aggDocumentReferences = ObjectStore.Get<EdmAggregate<IfcDocumentReference>>(aggDocumentReferences_Id.Value, false);
            var aggEditors_Id = row.Field<int?>("Editors");

            if (aggEditors_Id.HasValue)
                aggEditors = ObjectStore.Get<EdmAggregate<IfcActorSelect>>(aggEditors_Id.Value, false);
            // CreationTime and LastRevisionTime are both IfcDateAndTime, and ValidFrom and
            // ValidUntil are both IfcCalendarDate. When editing, keep each column name paired with
            // its own field, because swapping two lines of the same type still compiles.
            var refCreationTime_Id = row.Field<int?>("CreationTime");

            if (refCreationTime_Id.HasValue)
                refCreationTime = ObjectStore.Get<IfcDateAndTime>(refCreationTime_Id.Value, false);
            var refLastRevisionTime_Id = row.Field<int?>("LastRevisionTime");

            if (refLastRevisionTime_Id.HasValue)
                refLastRevisionTime = ObjectStore.Get<IfcDateAndTime>(refLastRevisionTime_Id.Value, false);
            var refElectronicFormat_Id = row.Field<int?>("ElectronicFormat");

            if (refElectronicFormat_Id.HasValue)
                refElectronicFormat = ObjectStore.Get<IfcDocumentElectronicFormat>(refElectronicFormat_Id.Value, false);
            var refValidFrom_Id = row.Field<int?>("ValidFrom");

            if (refValidFrom_Id.HasValue)
                refValidFrom = ObjectStore.Get<IfcCalendarDate>(refValidFrom_Id.Value, false);
            var refValidUntil_Id = row.Field<int?>("ValidUntil");

            if (refValidUntil_Id.HasValue)
                refValidUntil = ObjectStore.Get<IfcCalendarDate>(refValidUntil_Id.Value, false);
            // A field whose id is absent keeps whatever it held before, because nothing here
            // resets fields to null if LoadValues runs twice on the same object.
            var aggIsPointedTo_Id = row.Field<int?>("IsPointedTo");

            if (aggIsPointedTo_Id.HasValue)
                invAggIsPointedTo = ObjectStore.Get<EdmAggregate<IfcDocumentInformationRelationship>>(aggIsPointedTo_Id.Value, false);
            var aggIsPointer_Id = row.Field<int?>("IsPointer");

            if (aggIsPointer_Id.HasValue)
                invAggIsPointer = ObjectStore.Get<EdmAggregate<IfcDocumentInformationRelationship>>(aggIsPointer_Id.Value, false);
        }
    }
}
