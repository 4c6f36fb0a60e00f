/*
 * Abstract presentation style holding only a Name label. Its LoadValues reads that one column
 * without a base call, and subclasses such as IfcCurveStyle call it before reading their own
 * columns.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcPresentationStyle
    /// </summary>
    public abstract class IfcPresentationStyle : EdmInstance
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
            this.Name = row.Field<string>("Name");        
        }

        #endregion        
    }
}
