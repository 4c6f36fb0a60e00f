/*
 * Presents an attribute of a related item, reached through a relation definition, as a read-only
 * attribute of the owning item. Identity, select expressions and public id are built by joining
 * the relation alias with the wrapped definition's own, nesting when the wrapped definition is
 * itself a related proxy. Labels, control type and attribute type are copied at construction.
 * Value access resolves the related object from the owning item first. Dependencies, binding and
 * clearing are forwarded to the wrapped and relation definitions.
 */
using Infrastructure.ORM.Relations;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Infrastructure.ORM.Attribute
{
    public class WrappedDbAttributeDefinitionProxy : DbAttributeDefinition, IWrappedDbAttributeDefinitionProxy, IDbExternalFromAttributeDefinition, IHasDependentDbAttributeDefinitions, ICanBindProperty, IClearValueOnReload
    {
        private readonly IRelatedItemDefinitionBase relatedObjectDefinition;
        internal DbAttributeDefinition WrappedDefinition { get; }
        private readonly bool canBeBound;
        private readonly IEnumerable<DbAttributeDefinition> extraDependentOnAttributeDefinitions;

        /// <summary>
        /// Nested aliases chain: relation alias A over a related proxy with alias B gives A_B;
        /// otherwise the result is just A.
        /// </summary>
        public string RelationAlias => WrappedDefinition is RelatedDbAttributeDefinitionProxy def ? relatedObjectDefinition.RelationAlias + "_" + def.RelationAlias : relatedObjectDefinition.RelationAlias;

        public override string SelectAttrib => ((IContextDbAttributeDefinition)WrappedDefinition).GetSelectAttrib(RelationAlias);
        public override string SelectAs => ((IContextDbAttributeDefinition)WrappedDefinition).GetSelectAs(RelationAlias);

        /// <summary>
        /// Joins the relation's public alias and the wrapped PublicId: public alias P and PublicId
        /// X give P_X.
        /// </summary>
        public override string PublicId => relatedObjectDefinition.PublicRelationAlias + "_" + WrappedDefinition.PublicId;

        public IEnumerable<DbAttributeDefinition> DependentDefinitions
        {
            get
            {
                var list = new List<DbAttributeDefinition>();
                var fks = relatedObjectDefinition.ForeignKeyDefinitions;
                if (fks != null)
                {
                    list.AddRange(fks);
                }
                // Extra dependencies passed to the constructor follow the relation's foreign keys.
                if (extraDependentOnAttributeDefinitions != null && extraDependentOnAttributeDefinitions.Any())
                {
                    list.AddRange(extraDependentOnAttributeDefinitions);
                }
                return list;
            }
        }
        public IEnumerable<DbAttributeDefinition> PropertyBoundSiblingAttributes => relatedObjectDefinition.PropertyBoundSiblingAttributes;
        public string FromPart { get; private set; }
        public Dictionary<string, object> JoinParameters { get; private set; }

        public WrappedDbAttributeDefinitionProxy(DbAttributeDefinition wrappedDefinition, IRelatedItemDefinitionBase relatedObjectDefinition, string fromPart, Dictionary<string, object> joinParams, IEnumerable<DbAttributeDefinition> extraDependentOnAttributeDefinitions = null)
            : base(relatedObjectDefinition.RelationAlias + "_" + wrappedDefinition.StringId)
        {
            this.WrappedDefinition = wrappedDefinition;
            this.relatedObjectDefinition = relatedObjectDefinition;
            AttributeGroupFormat = this.WrappedDefinition.AttributeGroupFormat;
            LabelFormat = this.WrappedDefinition.LabelFormat;
            LabelDescriptionFormat = this.WrappedDefinition.LabelDescriptionFormat;
            LongLabelFormat = this.WrappedDefinition.LongLabelFormat;
            // Requires the wrapped definition to have a displayable form, since ControlType is
            // read from AsDisplayableAttributeDefinition directly.
            OverrideControlType(this.WrappedDefinition.AsDisplayableAttributeDefinition().ControlType);
            AttributeType = this.WrappedDefinition.AttributeType;
            IsReadOnly = true;
            IsDefaultIncludedInLoad = false;
            canBeBound = true;
            FromPart = fromPart;
            JoinParameters = joinParams;
            this.extraDependentOnAttributeDefinitions = extraDependentOnAttributeDefinitions;
        }

        /// <summary>
        /// canBeBound is always true here, so this reduces to the wrapped definition being bindable
        /// and bound.
        /// </summary>
        public bool IsBound => this.WrappedDefinition is ICanBindProperty wrapProperty && canBeBound && wrapProperty.IsBound;

        public bool HasWrappedAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            return wrappedIt != null && wrappedIt.HasAttribute(WrappedDefinition);
        }

        public DbAttribute GetWrappedAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            return wrappedIt != null ? wrappedIt.GetAttribute(WrappedDefinition) : null;
        }

        public override IValueAttribute CreateAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            IValueAttribute attrib = null;
            if (wrappedIt != null)
            {
                // Null when forItem has no related object.
                attrib = WrappedDefinition.CreateAttribute(wrappedIt);
            }
            return attrib;
        }

        public override bool LoadPersistedValue(object value, DbParametricItem onItem)
        {
            var bRb = base.LoadPersistedValue(value, onItem);
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(onItem);
            // A non-empty loaded value clears IsNew on the related item; an empty one leaves the
            // flag as it is.
            if (wrappedIt != null && wrappedIt.IsNew && !Data.DBUtil.IsValueEmpty(value))
            {
                wrappedIt.IsNew = false;
            }
            return bRb;
        }

        public bool IsBoundTo(PropertyInfo propertyInfo)
        {
            // False when the wrapped definition cannot bind properties.
            return this.WrappedDefinition is ICanBindProperty wrapProperty && wrapProperty.IsBoundTo(propertyInfo);
        }

        /// <summary>
        /// Clears the wrapped definition first, then the relation definition; each is skipped
        /// unless it implements IClearValueOnReload.
        /// </summary>
        public void ClearValue(DbParametricItem forItem)
        {
            (this.WrappedDefinition as IClearValueOnReload)?.ClearValue(forItem);
            (this.relatedObjectDefinition as IClearValueOnReload)?.ClearValue(forItem);
        }
    }
}
