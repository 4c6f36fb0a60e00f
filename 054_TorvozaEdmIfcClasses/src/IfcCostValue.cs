/*
 * Adds a cost type label and a condition text to an applied value. It also implements
 * IfcMetricValueSelect and ISelectBoth, so it can stand where those types are expected. LoadValues
 * reads the two string columns after IfcAppliedValue's own, and a DBNull cell becomes null before
 * conversion.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCostValue
    /// </summary>
    public class IfcCostValue : IfcAppliedValue, IfcMetricValueSelect, ISelectBoth
    {
        #region attributes

        /// <summary>
        /// CostType
        /// </summary>
        public IfcLabel CostType { get; private set; }

        /// <summary>
        /// Condition
        /// </summary>
        public IfcText Condition { get; private set; }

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
            this.CostType = row.Field<string>("CostType");
            this.Condition = row.Field<string>("Condition");
        }

        #endregion        
    }
}
