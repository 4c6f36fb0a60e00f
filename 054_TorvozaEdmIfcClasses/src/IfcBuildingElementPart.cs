using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcBuildingElementComponent) for BuildingElementPart representation</summary>
    /// <remarks>BuildingElementPart</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBuildingElementPart : IfcBuildingElementComponent
    {
        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // This class adds nothing of its own; all of its values come from the component and
            // element loaders.
            base.LoadValues(row);

        }
        #endregion Methods
    }
}
