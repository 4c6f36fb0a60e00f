using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcGeometricRepresentationItem) for Surface representation</summary>
    /// <remarks>Surface</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcSurface : IfcGeometricRepresentationItem, IfcGeometricSetSelect, IfcSurfaceOrFaceSurface
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class adds no columns of its own; the call only keeps the chain of loaders
            // intact, so subclasses still get the geometric item's values.
            base.LoadValues(row);

        }
        #endregion Methods
    }

    /// <summary>Abstract entity (subtype of IfcSurface) for BoundedSurface representation</summary>
    /// <remarks>BoundedSurface</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBoundedSurface : IfcSurface
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class has no attributes of its own, so loading is left entirely to the surface
            // and geometric item loaders above it.
            base.LoadValues(row);

        }
        #endregion Methods
    }
}
