using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para> This IfcPhysicalSimpleQuantity defines the quantity of a counted entity, anything that can be counted. The IfcQuantityCount.CountValue is derived by the applying application for calculating quantities and counting of physical objects.</para>
    /// 
    /// </summary>
    public class IfcQuantityCount : IfcPhysicalSimpleQuantity 
    {
        /// <summary>
        /// <para> The quantity value of an item of a physical IfcObject.</para>
        /// 
        /// </summary>
        public IfcCountMeasure CountValue
        {
            get
            {
                // Unboxing requires an int or null, which is why LoadValues converts the column
                // before storing it.
                return (IfcCountMeasure)(System.Nullable<int>)Attributes["CountValue"];
            }
            set
            {
                SetAttribute<System.Nullable<int>>("CountValue", (System.Nullable<int>)value);
            }
        }
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Convert.ToInt32 rounds fractional values to even (2.5 becomes 2); a DBNull
            // column is stored as a null count.
            Attributes["CountValue"] = row.IsNull("CountValue") ? (System.Nullable<int>)null : Convert.ToInt32(row["CountValue"]);
        }
    }
}
