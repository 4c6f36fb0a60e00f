using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcDistributionFlowElementType) for FlowSegmentType representation</summary>
    /// <remarks>FlowSegmentType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcFlowSegmentType : IfcDistributionFlowElementType
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class has no columns of its own; the call only passes the row on to the base
            // loader.
            base.LoadValues(row);

        }
        #endregion Methods
    }
}
