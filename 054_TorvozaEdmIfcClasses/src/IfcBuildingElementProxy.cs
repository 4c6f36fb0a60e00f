using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcBuildingElement) for BuildingElementProxy representation</summary>
    /// <remarks>BuildingElementProxy</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBuildingElementProxy : IfcBuildingElement
    {
        #region Attributes
        /// <summary>ELEMENT DEFINITION (IfcBuildingElementProxy): THE TYPE OF COMPOSITION OF THE ELEMENT.</summary>
        /// <remarks>CompositionType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcElementCompositionEnum)</developers>
        public IfcElementCompositionEnum CompositionType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The base element columns are read first, then the composition type.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("CompositionType");
            // A null or empty string keeps the enum's default value instead of being parsed.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // If the text is not an exact member name, Enum.Parse throws and the rest of this
                // row is not loaded.
                CompositionType = (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
