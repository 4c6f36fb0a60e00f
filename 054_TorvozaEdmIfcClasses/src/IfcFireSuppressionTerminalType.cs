using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Type object whose only own value is PredefinedType, read from the enum name stored in the
    /// row.
    /// </summary>
    public class IfcFireSuppressionTerminalType : IfcFlowTerminalType
    {

        #region Properties
        
        /// <summary>
        /// Identifies the predefined types of a fire suppression terminal type from which the type required may be set.
        /// </summary>
        public IfcFireSuppressionTerminalTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // A null or empty column keeps the enum default; a name not in
            // IfcFireSuppressionTerminalTypeEnum throws.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcFireSuppressionTerminalTypeEnum) Enum.Parse(typeof(IfcFireSuppressionTerminalTypeEnum), iPredefinedType);
        }
    }
}
