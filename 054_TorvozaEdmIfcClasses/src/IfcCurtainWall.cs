/*
 * Declares no attributes of its own. LoadValues hands the whole row to IfcBuildingElement, so a
 * curtain wall carries exactly what its base class loads.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCurtainWall
    /// </summary>
    public class IfcCurtainWall : IfcBuildingElement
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
