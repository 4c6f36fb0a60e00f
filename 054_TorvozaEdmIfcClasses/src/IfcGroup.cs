/*
 * Loads the id of the group-assignment relations that point at this group and resolves it through
 * ObjectStore each time IsGroupedBy is read. ExTypeObjects and ExGroupTypes both walk the related
 * objects of that first relation and look only at each IfcObject's first IfcRelDefinesByType.
 * ExTypeObjects gathers each relating type once, while ExGroupTypes sorts the objects into one
 * bucket per type plus a bucket for untyped objects. Both lists are rebuilt on every read, and
 * until LoadValues has set the handle they come back empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcGroup, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcGroup : IfcObject
    {
        /// <summary>
        /// Stays null when the row's IsGroupedBy column is null, which makes IsGroupedBy null and
        /// both Ex lists empty.
        /// </summary>
        private EdmAggregate<IfcRelAssignsToGroup> invAggRefIsGroupedBy;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcGroup inverse relation IsGroupedBy, semantical definition see IFC documentation.
        /// </summary>
        public IfcRelAssignsToGroup IsGroupedBy
        {
            get
            {
                if (invAggRefIsGroupedBy != null)
                {
                    EdmAggregate<IfcRelAssignsToGroup> i = ObjectStore.Get<EdmAggregate<IfcRelAssignsToGroup>>(invAggRefIsGroupedBy);
                    // Only the first relation is exposed; an empty aggregate yields null just as a
                    // missing one does.
                    if (i.Count > 0)
                    {
                        return i[0];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // Base attributes load first; this override adds only the inverse handle.
            base.LoadValues(row);

            //✢AttributeInitialization

            //INVERSE attribute IsGroupedBy
            {
                int? t = row.Field<int?>("IsGroupedBy");
                // A null column leaves the field as it was.
                if (t != null)
                    invAggRefIsGroupedBy = ObjectStore.Get<EdmAggregate<IfcRelAssignsToGroup>>((int)t, false);
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcGroup inverse relation ExTypeObjects, semantical definition see IFC documentation.
        /// </summary>
        public System.Collections.Generic.IList<IfcTypeObject> ExTypeObjects
        {
            get
            {
                System.Collections.Generic.List<IfcTypeObject> typeObjects = new System.Collections.Generic.List<IfcTypeObject>();
                IfcRelAssignsToGroup isGroupedBy = IsGroupedBy;
                if (isGroupedBy == null)
                {
                    return typeObjects;
                }

                // Definitions that are not IfcObject fail the cast below and are skipped.
                foreach (IfcObjectDefinition item in isGroupedBy.RelatedObjects)
                {
                    IfcObject ifcObj = item as IfcObject;

                    if (ifcObj != null)
                    {
                        // Only the first IfcRelDefinesByType in IsDefinedBy counts; any later ones
                        // are ignored.
                        IfcRelDefinesByType relAssigns = ifcObj.IsDefinedBy.FirstOrDefault( t => t is IfcRelDefinesByType) as IfcRelDefinesByType;

                        // The Contains check keeps each type at most once, so three objects of
                        // type T add T once.
                        if ((relAssigns != null) && (!typeObjects.Contains(relAssigns.RelatingType)))
                        {
                            typeObjects.Add(relAssigns.RelatingType);
                        }
                    }
                }

                return typeObjects;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcGroup inverse relation ExGroupTypes, semantical definition see IFC documentation.
        /// </summary>
        public System.Collections.Generic.IList<ExGroupTypes> ExGroupTypes
        {
            get
            {
                System.Collections.Generic.List<ExGroupTypes> items = new System.Collections.Generic.List<ExGroupTypes>();
                // The untyped bucket carries a null type and is appended after all typed buckets.
                // For objects A(T1), B(untyped), C(T1) the result is [T1:{A,C}, null:{B}].
                ExGroupTypes untypedComponents = new ExGroupTypes(this, null);
                IfcRelAssignsToGroup isGroupedBy = IsGroupedBy;
                if (isGroupedBy == null)
                {
                    return items;
                }

                foreach (IfcObjectDefinition item in isGroupedBy.RelatedObjects)
                {
                    IfcObject ifcObj = item as IfcObject;

                    if (ifcObj != null)
                    {
                        IfcRelDefinesByType type = ifcObj.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType) as IfcRelDefinesByType;
                        if (type == null)
                        {
                            untypedComponents.Objects.Add(ifcObj);
                        }
                        else
                        {
                            // Matching uses ==, so buckets keep the order in which their types are
                            // first seen.
                            ExGroupTypes groupType = items.FirstOrDefault(t => t.IfcTypeObject == type.RelatingType);
                            if (groupType == null)
                            {
                                groupType = new ExGroupTypes(this, type.RelatingType);
                                items.Add(groupType);
                            }
                            groupType.Objects.Add(ifcObj);
                        }
                    }
                }

                // The untyped bucket is added only when it holds at least one object, so a group
                // whose objects are all typed gets no null entry.
                if (untypedComponents.Objects.Count > 0)
                {
                    items.Add(untypedComponents);
                }

                return items;
            }
        }
    }
}
