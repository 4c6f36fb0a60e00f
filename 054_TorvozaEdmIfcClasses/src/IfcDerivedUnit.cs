/*
 * Describes a unit built from a list of unit elements, with a unit type enum and a user-defined
 * type label, and serves as an IfcUnit. LoadValues, with no base call, parses UnitType from text
 * and reads UserDefinedType. It then looks up the Elements aggregate id through ObjectStore with
 * false. The Elements property hands that stored aggregate back to ObjectStore.Get, or returns
 * null.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcDerivedUnit
    /// </summary>
    public class IfcDerivedUnit : EdmInstance, IfcUnit
    {
        #region attributes

        /// <summary>
        /// UnitType
        /// </summary>
        public IfcDerivedUnitEnum UnitType { get; private set; }

        /// <summary>
        /// UserDefinedType
        /// </summary>
        public IfcLabel UserDefinedType { get; private set; }

        /// <summary>
        /// aggregate of Elements
        /// </summary>
        private EdmAggregate<IfcDerivedUnitElement> aggElements;

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        /// <summary>
        /// Elements
        /// </summary>
        public EdmAggregate<IfcDerivedUnitElement> Elements  { 
            get
            {
                if (this.aggElements == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcDerivedUnitElement>>(this.aggElements);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            string s_UnitType = row.Field<string>("UnitType");
            // Null or empty UnitType text leaves the enum at its default value. Any other text
            // that is not a member name of IfcDerivedUnitEnum makes Enum.Parse throw before
            // UserDefinedType and Elements are read.
            if (! string.IsNullOrEmpty(s_UnitType))
                this.UnitType = (IfcDerivedUnitEnum) Enum.Parse(typeof(IfcDerivedUnitEnum), s_UnitType);
            this.UserDefinedType = row.Field<string>("UserDefinedType");
            int? i_Elements = row.Field< int?>("Elements");  
            if (i_Elements.HasValue)
            {        
                this.aggElements = ObjectStore.Get<EdmAggregate<IfcDerivedUnitElement>>(i_Elements.Value, false);       
            }        
        }

        #endregion        
    }
}
