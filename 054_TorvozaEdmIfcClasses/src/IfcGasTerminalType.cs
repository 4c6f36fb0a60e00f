/*
 * Adds a PredefinedType enum to flow terminal types, parsed by name from the PredefinedType string
 * column after the inherited columns are loaded.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcGasTerminalType : IfcFlowTerminalType
    {

        #region Properties
        
        public IfcGasTerminalTypeEnum PredefinedType { get; private set; }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iPredefinedType = row.Field<string>("PredefinedType");
            // A null or empty value keeps the default enum member, and a name that does not match
            // makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(iPredefinedType)) PredefinedType = (IfcGasTerminalTypeEnum) Enum.Parse(typeof(IfcGasTerminalTypeEnum), iPredefinedType);
        }
    }
}
