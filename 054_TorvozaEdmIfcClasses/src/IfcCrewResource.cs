/*
 * Declares no attributes of its own. LoadValues simply passes the row to IfcConstructionResource,
 * so a crew resource carries exactly the attributes its base class loads.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCrewResource
    /// </summary>
    public class IfcCrewResource : IfcConstructionResource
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
