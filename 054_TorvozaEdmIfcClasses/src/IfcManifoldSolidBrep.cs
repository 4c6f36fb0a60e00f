/*
 * Abstract base for solid models with one outer closed shell. The shell id from the Outer column
 * is looked up in ObjectStore at load time and passed back to ObjectStore when Outer is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcManifoldSolidBrep : IfcSolidModel
    {

        #region Attributes

        private IfcClosedShell refOuter;

        #endregion

        #region Properties
        
        public IfcClosedShell Outer => refOuter == null ? null : ObjectStore.Get<IfcClosedShell>(refOuter);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iOuter = row.Field<int?>("Outer");
            // If the Outer column is null, refOuter stays null and Outer returns null.
            if (iOuter.HasValue) refOuter = ObjectStore.Get<IfcClosedShell>(iOuter.Value, false);
        }
    }
}
