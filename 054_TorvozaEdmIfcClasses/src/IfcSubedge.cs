using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// IfcSubedge defines the topological sub-entity of an edge entity.
    /// HISTORY: New entity in IFC Release 1.0.
    /// </summary>
    public class IfcSubedge : IfcEdge
    {
        /// <summary>
        /// Parent edge on which the subset is based.
        /// </summary>
        private EdmUnknown refParentEdge = null;
        /// <summary>
        /// Parent edge on which the subset is based.
        /// </summary>
        public IfcEdge ParentEdge { get { return refParentEdge == null ? null : ObjectStore.Get<IfcEdge>(refParentEdge); } }

        /// <summary>
        /// The parent edge key is wrapped in EdmUnknown, not fetched from the store.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? refParentEdgeKey = row.Field<int?>("ParentEdge");
            if (refParentEdgeKey.HasValue)
            {
                // EdmUnknown holds only the key; the actual edge type is found when the ParentEdge
                // getter asks the store for an IfcEdge.
                refParentEdge = new EdmUnknown(refParentEdgeKey.Value);
            }
        }
    }
}
