/*
 * Abstract base for named units such as IfcContextDependentUnit and IfcConversionBasedUnit,
 * holding a unit type enum and a reference to dimensional exponents. Its LoadValues is the first
 * step of their loaders: it parses UnitType from text, then looks up the Dimensions id through
 * ObjectStore with false. Dimensions returns null for an absent id and otherwise passes the stored
 * object back to ObjectStore.Get.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcNamedUnit
    /// </summary>
    public abstract class IfcNamedUnit : EdmInstance, IfcUnit
    {
        #region attributes

        /// <summary>
        /// UnitType
        /// </summary>
        public IfcUnitEnum UnitType { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to Dimensions
        /// </summary>
        private IfcDimensionalExponents refDimensions;

        #endregion

        #region entity refernece access

        /// <summary>
        /// Dimensions
        /// </summary>
        public IfcDimensionalExponents Dimensions { 
            get
            {
                if (this.refDimensions == null)
                    return null;
                return ObjectStore.Get<IfcDimensionalExponents>(this.refDimensions);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            string s_UnitType = row.Field<string>("UnitType");
            // An unrecognised UnitType name throws here, before Dimensions or any subclass column
            // is read.
            if (! string.IsNullOrEmpty(s_UnitType))
                this.UnitType = (IfcUnitEnum) Enum.Parse(typeof(IfcUnitEnum), s_UnitType);
            int? i_Dimensions = row.Field< int?>("Dimensions");  
            if (i_Dimensions.HasValue)
            {        
                this.refDimensions = ObjectStore.Get<IfcDimensionalExponents>(i_Dimensions.Value, false);       
            }        
        }

        #endregion        
    }
}
