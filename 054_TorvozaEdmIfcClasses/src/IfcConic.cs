using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcCurve) for Conic representation</summary>
    /// <remarks>Conic</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcConic : IfcCurve
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class has no columns of its own and only keeps the loader chain intact.
            base.LoadValues(row);

        }
        #endregion Methods
    }
}
