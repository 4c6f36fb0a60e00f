/*
 * Reads the PredefinedType of a stack terminal type from a DataRow after the flow terminal type's
 * columns, parsing the stored text into IfcStackTerminalTypeEnum.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStackTerminalType : IfcFlowTerminalType
    #region Properties

    {
        public IfcStackTerminalTypeEnum PredefinedType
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
            // A null or empty cell leaves the enum default; text that names no member makes
            // Enum.Parse throw ArgumentException.
            if (!string.IsNullOrEmpty(EnumPredefinedType))
            {
                this.PredefinedType = (IfcStackTerminalTypeEnum)Enum.Parse(typeof(IfcStackTerminalTypeEnum), EnumPredefinedType);
            }
        }
    #endregion //LoadValues
    }
}
