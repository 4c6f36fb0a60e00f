/*
 * Extends a named unit with a Name label and a ConversionFactor reference. LoadValues runs the
 * IfcNamedUnit loader first, then reads Name and looks up the ConversionFactor column's integer id
 * through ObjectStore.Get with false, keeping the returned object. The ConversionFactor property
 * passes that object back to ObjectStore.Get on every read and returns null when the column was
 * empty.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcConversionBasedUnit
    /// </summary>
    public class IfcConversionBasedUnit : IfcNamedUnit
    {
        #region attributes

        /// <summary>
        /// Name
        /// </summary>
        public IfcLabel Name { get; private set; }

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to ConversionFactor
        /// </summary>
        private IfcMeasureWithUnit refConversionFactor;

        #endregion

        #region entity refernece access

        /// <summary>
        /// ConversionFactor
        /// </summary>
        public IfcMeasureWithUnit ConversionFactor { 
            get
            {
                if (this.refConversionFactor == null)
                    return null;
                return ObjectStore.Get<IfcMeasureWithUnit>(this.refConversionFactor);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.Name = row.Field<string>("Name");
            int? i_ConversionFactor = row.Field< int?>("ConversionFactor");  
            // A DBNull cell leaves refConversionFactor null, which the getter turns into a null
            // ConversionFactor.
            if (i_ConversionFactor.HasValue)
            {        
                this.refConversionFactor = ObjectStore.Get<IfcMeasureWithUnit>(i_ConversionFactor.Value, false);       
            }        
        }

        #endregion        
    }
}
