/*
 * Adds a PredefinedType to a building element type, read after the IfcBuildingElementType loader.
 * A null or empty cell leaves the default enum value in place. Any other text must be an exact,
 * case-sensitive IfcCoveringTypeEnum name, otherwise Enum.Parse throws ArgumentException.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCoveringType
    /// </summary>
    public class IfcCoveringType : IfcBuildingElementType
    {
        #region attributes

        /// <summary>
        /// PredefinedType
        /// </summary>
        public IfcCoveringTypeEnum PredefinedType { get; private set; }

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
                this.PredefinedType = (IfcCoveringTypeEnum) Enum.Parse(typeof(IfcCoveringTypeEnum), s_PredefinedType);
        }

        #endregion        
    }
}
