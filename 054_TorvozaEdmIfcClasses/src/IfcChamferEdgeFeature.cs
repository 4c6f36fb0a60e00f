using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcEdgeFeature) for ChamferEdgeFeature representation</summary>
    /// <remarks>ChamferEdgeFeature</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcChamferEdgeFeature : IfcEdgeFeature
    {
        #region Attributes
        /// <summary>PRODUCT EXTENSION DEFINITION (IfcChamferEdgeFeature): THE DISTANCE FROM THE CONNECTING EDGE TO THE INDENTED FACE (AREA TO BE REMOVED). MUST BE GREATER THAN ZERO. IF OMITTED, AND REPLACED NOT WITH A DIFFERENTLY NAMED INDENT BUT WITH TWO DIFFERENT ATTRIBUTNAMES, THEN IT IS ASSUMED THAT THE CHAMFER IS EQUAL ON BOTH SIDES.</summary>
        /// <remarks>Width</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Width { get; private set; }
        /// <summary>PRODUCT EXTENSION DEFINITION (IfcChamferEdgeFeature): THE DISTANCE FROM THE PLANE OF THE CONNECTING FACE TO THE INDENTED FACE (AREA TO BE REMOVED). MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Height</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Height { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The feature length from the base loader is set before the chamfer width and height.
            base.LoadValues(row);

            // Width and height are read separately; a null height is not filled in from the width.
            Width = (IfcPositiveLengthMeasure)row.Field<decimal?>("Width");
            Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");

        }
        #endregion Methods
    }
}
