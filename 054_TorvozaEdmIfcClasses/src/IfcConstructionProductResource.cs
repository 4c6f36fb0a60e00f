/*
 * Adds no columns of its own: LoadValues only forwards the row to IfcConstructionResource, so a
 * loaded instance carries exactly the attributes its base class reads.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcConstructionProductResource
    /// </summary>
    public class IfcConstructionProductResource : IfcConstructionResource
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
