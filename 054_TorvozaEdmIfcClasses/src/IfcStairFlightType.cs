/*
 * Reads a stair flight type's PredefinedType after the building element type's columns, parsing
 * the stored name into IfcStairFlightTypeEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStairFlightType : IfcBuildingElementType
    #region Properties

    {
        public IfcStairFlightTypeEnum PredefinedType
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

            var EnumPredefinedType = row.Field<string>("PredefinedType");
            // An empty cell keeps the enum default value; a name that is not a member makes
            // Enum.Parse throw ArgumentException.
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcStairFlightTypeEnum)Enum.Parse(typeof(IfcStairFlightTypeEnum), EnumPredefinedType);
            }
        }
    #endregion //LoadValues
    }
}
