/*
 * Pairs a named unit with an integer exponent; it is the element type held in IfcDerivedUnit's
 * Elements aggregate. LoadValues reads Exponent as int? and wraps the Unit id in a new EdmUnknown.
 * The Unit property asks ObjectStore.Get for an IfcNamedUnit from that wrapper when read.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcDerivedUnitElement
    /// </summary>
    public class IfcDerivedUnitElement : EdmInstance
    {
        #region attributes

        /// <summary>
        /// Exponent
        /// </summary>
        public int? Exponent { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to Unit
        /// </summary>
        private EdmUnknown refUnit;

        #endregion

        #region entity refernece access

        /// <summary>
        /// Unit
        /// </summary>
        public IfcNamedUnit Unit { 
            get
            {
                if (this.refUnit == null)
                    return null;
                return ObjectStore.Get<IfcNamedUnit>(this.refUnit);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            // Exponent stays a plain int?, so a DBNull cell gives null rather than zero.
            this.Exponent = row.Field<int?>("Exponent");  
            int? i_Unit = row.Field< int?>("Unit");  
            if (i_Unit.HasValue)
            {        
                this.refUnit = new EdmUnknown(i_Unit.Value);       
            }        
        }

        #endregion        
    }
}
