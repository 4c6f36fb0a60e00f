/*
 * Reads only the Name column, converting it with the explicit IfcLabel cast; the derived load
 * types call this before reading their own columns.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralLoad : EdmInstance
    #region Properties

    {
        public IfcLabel Name
        {
			get;
			private set;
        }
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            this.Name = (IfcLabel)row.Field<string>("Name");
        }
    #endregion //LoadValues
    }
}
