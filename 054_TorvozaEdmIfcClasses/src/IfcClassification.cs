using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity representation for Classification</summary>
    /// <remarks>Classification</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcClassification : EdmInstance
    {
        #region Attributes
        /// <summary>CLASSIFICATION DEFINITION (IfcClassification (incl. IfcMetric)): STATES WHO IS THE SOURCE OF THIS CLASSIFICATION OR METRIC (THAT MIGHT BE THE NAME OF THE ORGANIZATION OR A REFERENCE TO A PERSON). IT MAY INDICATE, WHO IS THE AUTHOR OF THIS CLASSIFICATION TABLE.</summary>
        /// <remarks>Source</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLabel)</developers>
        public IfcLabel Source { get; private set; }
        /// <summary>CLASSIFICATION DEFINITION (IfcClassification (incl. IfcMetric)): STATES THE PARTICULAR EDITION OF THE CLASSIFICATION TABLE (OR METRIC) WHICH IS BEING USED.</summary>
        /// <remarks>Edition</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLabel)</developers>
        public IfcLabel Edition { get; private set; }
        /// <summary>CLASSIFICATION DEFINITION (IfcClassificationReference ): INSIDE THE CLASSIFICATION TABLE, THIS ATTRIBUTE REFERES TO THE CLASSIFICATION REFERENCE HEADER.</summary>
        /// <remarks>Name</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLabel)</developers>
        public IfcLabel Name { get; private set; }
        #endregion Attributes

        #region RefAttributes
        /// <remarks>EditionDate</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCalendarDate)</developers>
        private IfcCalendarDate refEditionDate;
        #endregion RefAttributes

        #region InvAttributes
        /// <remarks>Contains</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItem)</developers>
        private EdmAggregate<IfcClassificationItem> invAggContains;
        #endregion InvAttributes

        #region Properties
        /// <summary>CLASSIFICATION DEFINITION (IfcClassification (incl. IfcMetric)): STATES THE DATE OF THIS PARTICULAR EDITION OF THE TABLE OR METRIC (USUALLY YEAR).</summary>
        /// <remarks>EditionDate</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCalendarDate)</developers>
        public IfcCalendarDate EditionDate
        {
            // The edition date is resolved from the store when the property is read; an empty date
            // column gives null.
            get { return refEditionDate == null ? null : ObjectStore.Get<IfcCalendarDate>(refEditionDate); }
        }
        /// <summary>INVERSE</summary>
        /// <remarks>Contains</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcClassificationItem)</developers>
        public EdmAggregate<IfcClassificationItem> Contains
        {
            // Null means the row held no aggregate id; it does not mean an empty list of items.
            get { return invAggContains == null ? null : ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(invAggContains); }
        }
        #endregion lnvProperties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // No base loader is called, since this class derives directly from EdmInstance. A null
            // string stays a null label.
            Source = (IfcLabel)row.Field<string>("Source");
            Edition = (IfcLabel)row.Field<string>("Edition");
            Name = (IfcLabel)row.Field<string>("Name");
            // One variable is reused for both references, and each value is checked for null
            // before the store is called.
            int? refVal;
            refVal = row.Field<int?>("EditionDate");
            if (refVal != null)
            {
                // Only the date reference is recorded here; it is resolved when EditionDate is
                // read.
                refEditionDate = ObjectStore.Get<IfcCalendarDate>(refVal.Value, false);
            }
            refVal = row.Field<int?>("Contains");
            if (refVal != null)
            {
                // The inverse aggregate is referenced but not loaded here; its items come from the
                // store when Contains is read.
                invAggContains = ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
