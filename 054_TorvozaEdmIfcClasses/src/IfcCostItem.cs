/*
 * Keeps no attributes beyond those of IfcControl. Its LoadValues exists only to delegate the whole
 * row to the base loader, which does all the field population.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCostItem
    /// </summary>
    public class IfcCostItem : IfcControl
    {
        #region attributes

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
        }

        #endregion        
    }
}
