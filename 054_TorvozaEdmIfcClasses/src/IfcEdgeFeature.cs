using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcFeatureElementSubtraction) for EdgeFeature representation</summary>
    /// <remarks>EdgeFeature</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcEdgeFeature : IfcFeatureElementSubtraction
    {
        #region Attributes
        /// <summary>PRODUCT EXTENSION DEFINITION (IfcSlabElementedCase): THE FEATURE LENGTH THAT DEFINES THE APPLIED INDENTATION DISTANCE ALONG THE ALIGNED EDGE.</summary>
        /// <remarks>FeatureLength</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure FeatureLength { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The subtraction loader runs first, so the voids reference is already recorded before
            // the feature length is read.
            base.LoadValues(row);

            // An empty length stays null after the conversion.
            FeatureLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("FeatureLength");

        }
        #endregion Methods
    }
}
