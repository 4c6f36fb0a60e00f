/*
 * Gives a group access to its grouping relation and to summaries of its members' types. LoadValues
 * stores the IsGroupedBy aggregate from ObjectStore, and IsGroupedBy exposes only its first
 * relation. ExTypeObjects and ExGroupTypes both walk that relation's RelatedObjects, skip members
 * that aren't IfcObject, and read each member's first IfcRelDefinesByType.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;


namespace Ifc.Base.IfcClasses
{

    public class IfcGroup : IfcObject
    {
        private Aggregate<IfcRelAssignsToGroup> invAggRefIsGroupedBy;
        public IfcRelAssignsToGroup IsGroupedBy
        {
            get
            {
                if (invAggRefIsGroupedBy == null)
                {
                    return null;
                }
                else
                {
                    Aggregate<IfcRelAssignsToGroup> aggIsGroupedBy = ObjectStore.Get<Aggregate<IfcRelAssignsToGroup>>(invAggRefIsGroupedBy);
                    // An empty aggregate yields null just like a missing one. With several
                    // relations, only the one at index 0 is returned.
                    if (aggIsGroupedBy.Count == 0) {
                        return null;
                    } else {
                        return aggIsGroupedBy[0];
                    }
                }
            }
        }



        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? IsGroupedBy = row.Field<long?>("IsGroupedBy");
            if (IsGroupedBy != null) {
                invAggRefIsGroupedBy = ObjectStore.Get<Aggregate<IfcRelAssignsToGroup>>((int)IsGroupedBy);
            }
        }

        /// <summary>
        /// Distinct type objects of the members, in order of first appearance; empty when the group
        /// has no IsGroupedBy relation.
        /// </summary>
        public IList<IfcTypeObject> ExTypeObjects {
            get {
                List<IfcTypeObject> types = new List<IfcTypeObject>();
                IfcRelAssignsToGroup isGroupedBy = IsGroupedBy;
                if (isGroupedBy == null) {
                    return types;
                }
                foreach (IfcObjectDefinition obj in isGroupedBy.RelatedObjects) {
                    IfcObject ifcObject = obj as IfcObject;
                    if (ifcObject == null) {
                        continue;
                    }
                    // Only the first by-type relation of each object counts, and objects with none
                    // add nothing to the list.
                    IfcRelDefinesByType rel = (IfcRelDefinesByType)ifcObject.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType);
                    if (rel == null) {
                        continue;
                    }
                    // List.Contains uses Equals, which keeps each type once even when many members
                    // share it.
                    if (!types.Contains(rel.RelatingType)) {
                        types.Add(rel.RelatingType);
                    }
                }
                return types;
            }
        }

        /// <summary>
        /// Groups the members by type object into ExGroupTypes buckets, in order of first
        /// appearance. For members A (type T1), B (no type), C (T2) and D (T1), the result is T1
        /// {A, D}, T2 {C}, then the null bucket {B}.
        /// </summary>
        public IList<ExGroupTypes> ExGroupTypes {
            get {
                List<ExGroupTypes> types = new List<ExGroupTypes>();
                IfcRelAssignsToGroup isGroupedBy = IsGroupedBy;
                if (isGroupedBy == null) {
                    return types;
                }
                // Untyped members collect here. This bucket joins the list only at the end, and
                // only if it holds at least one object.
                ExGroupTypes nulltype = new ExGroupTypes(this, null);
                foreach (IfcObjectDefinition obj in isGroupedBy.RelatedObjects) {
                    IfcObject ifcObject = obj as IfcObject;
                    if (ifcObject == null) {
                        continue;
                    }
                    IfcRelDefinesByType rel = (IfcRelDefinesByType)ifcObject.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType);
                    if (rel == null) {
                        nulltype.Objects.Add(ifcObject);
                        continue;
                    }
                    // Buckets are matched by comparing the type object with ==.
                    ExGroupTypes et = types.FirstOrDefault(t => t.IfcTypeObject == rel.RelatingType);
                    if (et == null) {
                        et = new ExGroupTypes(this, rel.RelatingType);
                        types.Add(et);
                    }
                    et.Objects.Add(ifcObject);
                }
                if (nulltype.Objects.Count > 0) {
                    types.Add(nulltype);
                }
                return types;
            }
        }
    }


}
