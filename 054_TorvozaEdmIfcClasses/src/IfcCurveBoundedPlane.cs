/*
 * Describes a bounded surface by a basis plane, one outer boundary curve and an aggregate of inner
 * boundary curves. LoadValues reads the base attributes, then the three id columns. BasisSurface
 * and InnerBoundaries are looked up in ObjectStore right away, while the OuterBoundary id is only
 * wrapped in a new EdmUnknown. All three properties pass their stored object to ObjectStore.Get
 * when read, and OuterBoundary first takes the IfcCurve type at that point.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCurveBoundedPlane
    /// </summary>
    public class IfcCurveBoundedPlane : IfcBoundedSurface
    {
        #region attributes

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        /// <summary>
        /// reference to BasisSurface
        /// </summary>
        private IfcPlane refBasisSurface;

        /// <summary>
        /// reference to OuterBoundary
        /// </summary>
        private EdmUnknown refOuterBoundary;

        /// <summary>
        /// aggregate of InnerBoundaries
        /// </summary>
        private EdmAggregate<IfcCurve> aggInnerBoundaries;

        #endregion

        #region entity refernece access

        /// <summary>
        /// BasisSurface
        /// </summary>
        public IfcPlane BasisSurface { 
            get
            {
                if (this.refBasisSurface == null)
                    return null;
                return ObjectStore.Get<IfcPlane>(this.refBasisSurface);
            }
        }

        /// <summary>
        /// OuterBoundary
        /// </summary>
        public IfcCurve OuterBoundary { 
            get
            {
                // refOuterBoundary is typed EdmUnknown, so the IfcCurve type is asked for only
                // here, through Get<IfcCurve>, not during loading.
                if (this.refOuterBoundary == null)
                    return null;
                return ObjectStore.Get<IfcCurve>(this.refOuterBoundary);
            }
        }

        /// <summary>
        /// InnerBoundaries
        /// </summary>
        public EdmAggregate<IfcCurve> InnerBoundaries  { 
            get
            {
                if (this.aggInnerBoundaries == null)
                    return null;
                return ObjectStore.Get<EdmAggregate<IfcCurve>>(this.aggInnerBoundaries);
            }
        }

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? i_BasisSurface = row.Field< int?>("BasisSurface");  
            if (i_BasisSurface.HasValue)
            {        
                this.refBasisSurface = ObjectStore.Get<IfcPlane>(i_BasisSurface.Value, false);       
            }        
            int? i_OuterBoundary = row.Field< int?>("OuterBoundary");  
            if (i_OuterBoundary.HasValue)
            {        
                // The raw id is wrapped without an ObjectStore call, unlike the two neighbouring
                // columns; the typed lookup is deferred to the OuterBoundary getter.
                this.refOuterBoundary = new EdmUnknown(i_OuterBoundary.Value);       
            }        
            int? i_InnerBoundaries = row.Field< int?>("InnerBoundaries");  
            if (i_InnerBoundaries.HasValue)
            {        
                // A DBNull InnerBoundaries cell leaves the aggregate null, so callers see null
                // rather than an empty collection.
                this.aggInnerBoundaries = ObjectStore.Get<EdmAggregate<IfcCurve>>(i_InnerBoundaries.Value, false);       
            }        
        }

        #endregion        
    }
}
