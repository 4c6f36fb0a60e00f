/*
 * Declares no attributes of its own. LoadValues passes the row to IfcSolidModel, whose loader in
 * turn only forwards it to IfcGeometricRepresentationItem.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCsgSolid
    /// </summary>
    public class IfcCsgSolid : IfcSolidModel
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
