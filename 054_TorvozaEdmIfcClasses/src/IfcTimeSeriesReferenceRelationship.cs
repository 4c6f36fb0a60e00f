using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Assignment of document to time series.
    /// </summary>
    /// <remarks>
    /// It assigns a time series to a document through which the time series object is referenced by other objects.
    /// The document referencing is expected to add the expected object-role specific semantics to the referenced time series.
    /// </remarks>
    public class IfcTimeSeriesReferenceRelationship : EdmInstance
    {
        /// <summary>
        /// Only the time series id is kept; the object is resolved on each read of
        /// ReferencedTimeSeries.
        /// </summary>
        private EdmUnknown refReferencedTimeSeries;
        /// <summary>
        /// Document list; null when the TimeSeriesReferences column is null.
        /// </summary>
        private EdmAggregate<IfcDocumentSelect> aggTimeSeriesReferences;

        /// <summary>
        /// Specifies that a time series is required to define (time series) values for an attribute.
        /// </summary>
        public IfcTimeSeries ReferencedTimeSeries
        {
            get
            {
                return refReferencedTimeSeries == null ? null : ObjectStore.Get<IfcTimeSeries>(refReferencedTimeSeries);
            }
        }

        /// <summary>
        /// Time series referenced by a set of document.
        /// </summary>
        public EdmAggregate<IfcDocumentSelect> TimeSeriesReferences
        {
            get
            {
                return aggTimeSeriesReferences == null ? null : ObjectStore.Get<EdmAggregate<IfcDocumentSelect>>(aggTimeSeriesReferences);
            }
        }

        /// <summary>
        /// No base call; only the two references are read.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // A single reference is wrapped in EdmUnknown, unlike the list, which is fetched as an
            // aggregate at once.
            int? ReferencedTimeSeries = row.Field<int?>("ReferencedTimeSeries");
            if (ReferencedTimeSeries != null)
                this.refReferencedTimeSeries = new EdmUnknown((int)ReferencedTimeSeries);

            int? TimeSeriesReferences = row.Field<int?>("TimeSeriesReferences");
            if (TimeSeriesReferences != null)
                this.aggTimeSeriesReferences = ObjectStore.Get<EdmAggregate<IfcDocumentSelect>>((int)TimeSeriesReferences);
        }
    }
}
