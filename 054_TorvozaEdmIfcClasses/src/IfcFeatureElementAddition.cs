/*
 * Abstract base for feature additions. It keeps the aggregate of projection relationships from the
 * ProjectsElements column and exposes only the first of them as a single property.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcFeatureElementAddition : IfcFeatureElement
    {

        #region Attributes

        private EdmAggregate<IfcRelProjectsElement> invAggRefProjectsElements;

        #endregion

        #region Properties
        
        /// <summary>The first relationship through which this addition projects from an element, or null if there is none.</summary>
        public IfcRelProjectsElement ProjectsElements
        {
            get
            {
                // If no aggregate id was loaded, there is nothing to resolve and the property
                // returns null.
                if (invAggRefProjectsElements == null) return null;
                var agg = ObjectStore.Get<EdmAggregate<IfcRelProjectsElement>>(invAggRefProjectsElements);
                // With an aggregate of two relationships, index 0 is returned and the second is
                // ignored; an empty aggregate yields null.
                return agg.Count > 0 ? agg[0] : null;
            }
        }

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iProjectsElements = row.Field<int?>("ProjectsElements");
            if (iProjectsElements.HasValue) invAggRefProjectsElements = ObjectStore.Get<EdmAggregate<IfcRelProjectsElement>>(iProjectsElements.Value, false);
        }
    }
}
