/*
 * Gives a flow controller type a PredefinedType read from text after the base loader. An empty or
 * null cell leaves the default enum value. Otherwise the text must be an exact IfcDamperTypeEnum
 * member name, or Enum.Parse throws ArgumentException.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcDamperType
    /// </summary>
    public class IfcDamperType : IfcFlowControllerType
    {
        #region attributes

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcDamperTypeEnum PredefinedType { get; private set; }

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
                this.PredefinedType = (IfcDamperTypeEnum) Enum.Parse(typeof(IfcDamperTypeEnum), s_PredefinedType);
        }

        #endregion        
    }
}
