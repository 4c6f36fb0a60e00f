/*
 * Gives a named unit a Name label. LoadValues first lets IfcNamedUnit read UnitType and
 * Dimensions, then reads the Name column, which must exist in the row's table or Field throws.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcContextDependentUnit
    /// </summary>
    public class IfcContextDependentUnit : IfcNamedUnit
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

        #endregion

        #region entity refernece access

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            this.Name = row.Field<string>("Name");        
        }

        #endregion        
    }
}
