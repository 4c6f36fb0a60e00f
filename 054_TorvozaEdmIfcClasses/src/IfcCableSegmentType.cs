using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcFlowSegmentType) for CableSegmentType representation</summary>
    /// <remarks>CableSegmentType</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCableSegmentType : IfcFlowSegmentType
    {
        #region Attributes
        /// <summary>DISTRIBUTION TYPE DEFINITION (IfcCableSegmentType): THE PREDEFINED TYPES OF CABLE SEGMENT.</summary>
        /// <remarks>PredefinedType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcCableSegmentTypeEnum)</developers>
        public IfcCableSegmentTypeEnum PredefinedType { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The segment type loader is called before this class reads its predefined type.
            base.LoadValues(row);

            string stringVal;
            stringVal = row.Field<string>("PredefinedType");
            // A null or empty value keeps the enum at its default.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // An unknown member name makes Enum.Parse throw, so this row fails to load.
                PredefinedType = (IfcCableSegmentTypeEnum)Enum.Parse(typeof(IfcCableSegmentTypeEnum), stringVal);
            }

        }
        #endregion Methods
    }
}
