/*
 * Adds a PredefinedType enum to a distribution control element type, read from a text column after
 * the base attributes. A null or empty cell skips parsing and leaves the enum at its default. Any
 * other text must name an IfcControllerTypeEnum member, matched case-sensitively, or Enum.Parse
 * throws ArgumentException.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcControllerType
    /// </summary>
    public class IfcControllerType : IfcDistributionControlElementType
    {
        #region attributes

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcControllerTypeEnum PredefinedType { get; private set; }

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
                this.PredefinedType = (IfcControllerTypeEnum) Enum.Parse(typeof(IfcControllerTypeEnum), s_PredefinedType);
        }

        #endregion        
    }
}
