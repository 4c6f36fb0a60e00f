/*
 * Adds a PredefinedType to an energy conversion device type, parsed from the row's text after the
 * base loader has run. Empty or null text leaves the enum at its default value. Text that is not
 * an IfcCooledBeamTypeEnum member name, compared case-sensitively, makes Enum.Parse throw
 * ArgumentException.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCooledBeamType
    /// </summary>
    public class IfcCooledBeamType : IfcEnergyConversionDeviceType
    {
        #region attributes

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcCooledBeamTypeEnum PredefinedType { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            string s_PredefinedType = row.Field<string>("PredefinedType");
            if (! string.IsNullOrEmpty(s_PredefinedType))
                this.PredefinedType = (IfcCooledBeamTypeEnum) Enum.Parse(typeof(IfcCooledBeamTypeEnum), s_PredefinedType);
        }

        #endregion        
    }
}
