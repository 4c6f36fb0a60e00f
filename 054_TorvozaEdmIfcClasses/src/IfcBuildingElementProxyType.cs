using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcBuildingElementType) for BuildingElementProxyType representation</summary>
    /// <remarks>BuildingElementProxyType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBuildingElementProxyType : IfcBuildingElementType
    {
        #region Attributes
        /// <summary>SHARED BUILDING DOOR/SHUTTER TYPE DEFINITION (IfcBuildingElementProxyType)</summary>
        /// <remarks>PredefinedType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcBuildingElementProxyTypeEnum)</developers>
        public IfcBuildingElementProxyTypeEnum PredefinedType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The type loader above this class runs first, then the predefined type is read.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("PredefinedType");
            // A missing predefined type leaves the property at the default value of the enum.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // A value that matches no member name makes Enum.Parse throw, which stops loading
                // this row.
                PredefinedType = (IfcBuildingElementProxyTypeEnum)Enum.Parse(typeof(IfcBuildingElementProxyTypeEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
