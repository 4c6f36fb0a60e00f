/*
 * Ties a geometric representation item to a Target transformation operator. LoadValues reads the
 * base columns, then wraps the Target id in a new EdmUnknown without any ObjectStore call. The
 * Target property asks ObjectStore.Get for an IfcCartesianTransformationOperator2D from that
 * wrapper only when read, and returns null if the column was DBNull.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcDefinedSymbol
    /// </summary>
    public class IfcDefinedSymbol : IfcGeometricRepresentationItem
    {
        #region attributes

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to Target
        /// </summary>
        private EdmUnknown refTarget;

        #endregion

        #region entity refernece access

        /// <summary>
        /// Target
        /// </summary>
        public IfcCartesianTransformationOperator2D Target { 
            get
            {
                if (this.refTarget == null)
                    return null;
                return ObjectStore.Get<IfcCartesianTransformationOperator2D>(this.refTarget);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? i_Target = row.Field< int?>("Target");  
            if (i_Target.HasValue)
            {        
                this.refTarget = new EdmUnknown(i_Target.Value);       
            }        
        }

        #endregion        
    }
}
