using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcPoint) for CartesianPoint representation</summary>
    /// <remarks>CartesianPoint</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCartesianPoint : IfcPoint, IfcTrimmingSelect
    {
        #region RefAttributes
        /// <remarks>Coordinates</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLengthMeasure)</developers>
        private EdmAggregate<IfcLengthMeasure> aggCoordinates;
        #endregion RefAttributes

        #region Properties
        /// <summary>GEOMETRY RESOURCE DEFINITION(IfcCartesianPoint): THE COORDINATES OF THE POINT DEFINED AS A LIST.</summary>
        /// <remarks>Coordinates</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLengthMeasure)</developers>
        public EdmAggregate<IfcLengthMeasure> Coordinates
        {
            // The coordinate list is resolved through the store when it is read; null means the
            // row held no aggregate id.
            get { return aggCoordinates == null ? null : ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>(aggCoordinates); }
        }
        #endregion Properties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The point loader is called first, then the coordinate aggregate reference.
            base.LoadValues(row);

            int? refVal;
            refVal = row.Field<int?>("Coordinates");
            if (refVal != null)
            {
                // Only the aggregate reference is recorded while loading; its values are fetched
                // when Coordinates is read.
                aggCoordinates = ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
