/*
 * Defines a one-to-one inverse relation from an owning item of type TDbItem to a wrapped item of
 * type TWrappedItem, where the wrapped row carries a foreign key back to the owner's key. A fluent
 * chain sets the foreign key, the wrapped value, optional static filter values, labels and
 * aliases, and Build then derives the relation alias and string id. GetAttributeDefinition,
 * WrapAttributeDefinition and GetFromPart each build the same SQL join text: the wrapped relation,
 * joined on foreign key equals owner key, plus one parameterised equality per static value.
 * GetOrCreateRelatedObject and PersistValue manage the wrapped instance stored on the owner: an
 * empty value deletes the wrapped row, and any other modified value saves it. CloneWithParent
 * nests the definition under another relation by prefixing its aliases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Languages;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.Units;

namespace Infrastructure.ORM.Relations
{
    public class SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> : ISingleInverseRelatedItemDefinition
        where TDbItem : DbParametricItem
        where TWrappedItem : DbParametricItem, new()
    {
        /// <summary>
        /// Extra join conditions on the wrapped item; each entry also supplies a segment of the
        /// alias postfix when no explicit postfix is set.
        /// </summary>
        private readonly List<StaticValueInfo> staticValues;
        /// <summary>
        /// Key of the owning item that the wrapped item's foreign key must equal; it stays null
        /// when TDbItem has no key attribute, which Build rejects.
        /// </summary>
        private readonly DbValueAttributeDefinition itemKey;
        /// <summary>
        /// Set only on clones made by CloneWithParent; a null value marks a top-level definition
        /// that joins directly to the owner's table alias.
        /// </summary>
        private readonly IRelatedItemDefinitionBase parentRelated;
        private string publicRelationAliasOverride;
        private DbValueAttributeDefinition foreignKey;
        /// <summary>
        /// Navigation property on the wrapped item that points back to the owner; it is set only
        /// when the foreign key lambda selects a DbParametricItem property.
        /// </summary>
        private IRelatedItemDefinition foreignKeyRel;
        private DbAttributeDefinition valueDef;
        private string stringId;
        private string relationAliasPostFix;
        private bool alwaysReadOnly;
        private string publicRelationAliasSet;
        /// <summary>
        /// When set, this replaces the wrapped mapper's ReadRelationName as the join source in
        /// every from-part builder.
        /// </summary>
        private string customSubSelectQuery;
        private FormattableString labelFormat = Language.Empty;
        private FormattableString longLabelFormat = Language.Empty;

        public SingleInverseRelatedItemDefinition()
        {
            staticValues = new List<StaticValueInfo>();
            var mapper = DbItemMapperManager.GetInstance<TDbItem>();
            // Takes the first value attribute flagged as key; if several keys exist, the others
            // are ignored.
            itemKey = (DbValueAttributeDefinition) mapper.ValueAttributes.FirstOrDefault(d => d.IsKey());
        }

        /// <summary>
        /// Copy used by CloneWithParent. The staticValues list is shared by reference with the
        /// source, so a later AddStaticValue on either instance affects both.
        /// publicRelationAliasOverride is not copied, so the clone's public alias falls back to
        /// publicRelationAliasSet.
        /// </summary>
        private SingleInverseRelatedItemDefinition(SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> source, IRelatedItemDefinitionBase parentRelatedDefinition)
        {
            staticValues = source.staticValues;
            itemKey = source.itemKey;
            foreignKey = source.foreignKey;
            foreignKeyRel = source.foreignKeyRel;
            valueDef = source.valueDef;
            stringId = source.stringId;
            relationAliasPostFix = source.relationAliasPostFix;
            labelFormat = source.labelFormat;
            longLabelFormat = source.longLabelFormat;
            alwaysReadOnly = source.alwaysReadOnly;
            customSubSelectQuery = source.customSubSelectQuery;
            parentRelated = parentRelatedDefinition;
            // Example: parent alias "P" and source alias "ORDER_XX" give "P_ORDER_XX".
            RelationAlias = parentRelatedDefinition.RelationAlias + "_" + source.RelationAlias;
            publicRelationAliasSet = parentRelatedDefinition.PublicRelationAlias + "_" + source.PublicRelationAlias;
        }

        public Type RelatedItemType { get { return typeof (TDbItem); } }
        public IList<(DbValueAttributeDefinition, object)> StaticValues
        {
            // Returns a fresh list on each call, so changing it does not alter the definition.
            get { return staticValues.Select(v => (v.AttributeDefinition, v.StaticValue)).ToList(); }
        }
        public string StringId { get { return stringId; } }
        /// <summary>
        /// At top level this is empty. When nested, it holds the owner key re-expressed by the
        /// parent relation, so the parent join can reach the owner key.
        /// </summary>
        public IList<DbAttributeDefinition> ForeignKeyDefinitions
        {
            get
            {
                if (parentRelated != null) {
                    return new List<DbAttributeDefinition> {parentRelated.WrapAttributeDefinition(itemKey)};
                }
                else {
                    return new List<DbAttributeDefinition>();
                }
            }
        }
        /// <summary>
        /// Exposes the bound value attributes of the wrapped item as seen through this relation.
        /// Any definition that WrapAttributeDefinition rejects remains in the list as null.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> PropertyBoundSiblingAttributes {
            get {
                return DbItemMapperManager.GetInstance<TWrappedItem>()
                    .ValueAttributes.Where(a => a.IsBound())
                    .Select(WrapAttributeDefinition).Cast<DbAttributeDefinition>().ToList();
            }
        }

        public string RelationAlias { get; private set; }

        /// <summary>
        /// Resolution order: an explicit override, prefixed by the parent's public alias when
        /// nested; then the alias set by cloning or GetAttributeDefinition; then RelationAlias.
        /// </summary>
        public virtual string PublicRelationAlias
        {
            get
            {
                //Override defined by user best bet
                if (!String.IsNullOrEmpty(publicRelationAliasOverride)) {
                    return (parentRelated != null ? parentRelated.PublicRelationAlias + "_" : String.Empty) + publicRelationAliasOverride;
                }

                //Overriden relation role
                return publicRelationAliasSet ?? RelationAlias;

            }
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> WithPublicRelationId(string publicRelationId)
        {
            publicRelationAliasOverride = publicRelationId;
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> Label(FormattableString attributeLabel)
        {
            labelFormat = attributeLabel;
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> LongLabel(FormattableString attributeLongLabelFormat)
        {
            longLabelFormat = attributeLongLabelFormat;
            return this;
        }

        /// <summary>
        /// Selects which wrapped property becomes the attribute exposed on the owner. The
        /// WrappedUnitType, WrappedDataType and WrappedNumericPrecision modifiers dereference
        /// valueDef, so this call must come before them.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> WrappedValue<TProperty>(Expression<Func<TWrappedItem, TProperty>> sourcePropertyLambda)
        {
            var dBItemMapper = DbItemMapperManager.CreateNewInstance<TWrappedItem>();
            valueDef = dBItemMapper.GetProperty(sourcePropertyLambda);
            return this;
        }        
        
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> WrappedUnitType(UnitTypes unitType)
        {
            valueDef.AttributeType = valueDef.AttributeType.Mutate(unitType: unitType);
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> WrappedDataType(AttributeDataType dataType) {
            valueDef.AttributeType = valueDef.AttributeType.Mutate(dataType: dataType);
            return this;
        }

        /// <summary>
        /// Stores digits and precision on the definition itself and also in its attribute type, so
        /// both places agree.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> WrappedNumericPrecision(int numberOfDigits, int precision)
        {
            valueDef.NumberOfDigits = numberOfDigits;
            valueDef.Precision = precision;
            valueDef.AttributeType = valueDef.AttributeType.Mutate(precision: precision);
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> ForeignKey(DbValueAttributeDefinition foreignKeyOnRelatedItem)
        {
            foreignKey = foreignKeyOnRelatedItem;
            return this;
        }

        /// <summary>
        /// The foreign key as an integer column of the related item.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> ForeignKey(string foreignKeyColumn) =>
            ForeignKey(new DbValueAttributeDefinitionBuilder<TWrappedItem>(foreignKeyColumn).WithAttributeType(AttributeType.Int()).Build());

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> CustomQuerySource(string subSelectQuery) {
            customSubSelectQuery = subSelectQuery;
            return this;
        }

        /// <summary>
        /// Resolves the foreign key from a property of the wrapped item. For a navigation property,
        /// the matching related definition is found by property name and kept, so PersistValue can
        /// also set the object reference.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> ForeignKey<TProperty>(Expression<Func<TWrappedItem, TProperty>> sourcePropertyLambda)
        {
            var dBItemMapper = DbItemMapperManager.GetInstance<TWrappedItem>();
            foreignKey = (DbValueAttributeDefinition)dBItemMapper.GetProperty(sourcePropertyLambda);
            if (typeof(DbParametricItem).IsAssignableFrom(typeof(TProperty))) {
                var wrappedInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
                foreignKeyRel = dBItemMapper.RelatedItemDefinitions.FirstOrDefault(def => def.PropertyInfo.Name == wrappedInfo.Name);
            }
            return this;
        }
        
        /// <summary>
        /// The value's ToString result becomes this entry's alias postfix, so value must not be
        /// null.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> AddStaticValue(DbValueAttributeDefinition staticKeyOnRelatedItem, object value)
        {
            staticValues.Add(new StaticValueInfo(value, value.ToString(), staticKeyOnRelatedItem));
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> AddStaticValue<TProperty>(Expression<Func<TWrappedItem, TProperty>> sourcePropertyLambda, object value)
        {
            return AddStaticValue(sourcePropertyLambda, value, value.ToString());
        }

        /// <summary>
        /// The postfix lets two definitions on the same wrapped relation, filtered by different
        /// static values, get distinct aliases.
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> AddStaticValue<TProperty>(Expression<Func<TWrappedItem, TProperty>> sourcePropertyLambda, object value, string attributeIdPostfix)
        {
            var definitionOnRelatedItem = (DbValueAttributeDefinition)DbItemMapperManager.GetInstance<TWrappedItem>().GetProperty(sourcePropertyLambda);
            staticValues.Add(new StaticValueInfo(value, attributeIdPostfix, definitionOnRelatedItem));
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> CustomStringId(string stringIdForAttribute)
        {
            stringId = stringIdForAttribute;
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> CustomRelationAliasPostfix(string uniqueAliasPostFix)
        {
            relationAliasPostFix = uniqueAliasPostFix;
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> AsReadOnly()
        {
            alwaysReadOnly = true;
            return this;
        }

        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> AsReadOnly(bool isReadOnly)
        {
            alwaysReadOnly = isReadOnly;
            return this;
        }

        /// <summary>
        /// Checks that the keys are present and fixes RelationAlias and, if none was given,
        /// stringId. With no static values and no custom postfix, the postfix defaults to "XX".
        /// Otherwise the static value postfixes are joined with "_". Example: relation "ORDER" with
        /// postfixes "A" and "B" gives "ORDER_A_B". A public override "x" becomes "x_A_B".
        /// </summary>
        public SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem> Build()
        {
            AssertPrerequisite(itemKey != null, "No key on item defined");
            AssertPrerequisite(foreignKey != null, "No foreign key on item defined");

            if (!staticValues.Any())
            {
                relationAliasPostFix = relationAliasPostFix ?? "XX";
            }

            var wrappedDbItemMapper = DbItemMapperManager.GetInstance<TWrappedItem>();
            // An explicit postfix wins over the static value postfixes. The Aggregate on an empty
            // sequence cannot happen here, because the no-static-value case was given a postfix
            // just above.
            string fullPostFix = relationAliasPostFix ?? staticValues.Select(s => s.AttributeIdPostfix).Aggregate((i, j) => i + "_" + j);

            var replationAliasExt = wrappedDbItemMapper.RelationName + "_" + fullPostFix;

            RelationAlias = replationAliasExt;
            if (!String.IsNullOrEmpty(publicRelationAliasOverride)) {
                publicRelationAliasOverride = publicRelationAliasOverride + "_" + fullPostFix;
            }

            if (String.IsNullOrEmpty(stringId))
            {
                stringId = replationAliasExt;
            }

            return this;
        }

        /// <summary>
        /// Left side of the join: the parent relation's alias, or at top level the owner table's
        /// own alias.
        /// </summary>
        private string ParentRelationAlias => parentRelated != null ? parentRelated.RelationAlias : itemKey.TableRelationAlias;

        /// <summary>
        /// Produces the owner-side attribute proxy for the wrapped value and recomputes the aliases
        /// as a side effect. When nested under a parent, the alias is prefixed by the parent alias:
        /// parent "P" with "ORDER_XX" gives "P_ORDER_XX". The public alias becomes the parent's
        /// public alias plus "_" plus that full alias. Without Build, a definition with neither
        /// static values nor a custom postfix fails in Aggregate on an empty sequence.
        /// </summary>
        public RelatedDbAttributeDefinitionProxy GetAttributeDefinition()
        {
            AssertPrerequisite(itemKey != null, "No key on item defined");
            AssertPrerequisite(foreignKey != null, "No foreign key on item defined");
            AssertPrerequisite(valueDef != null, "No attribute on related item set");

            var wrappedDbItemMapper = DbItemMapperManager.GetInstance<TWrappedItem>();
            var uniqueAliasPostfix = relationAliasPostFix ?? staticValues.Select(s => s.AttributeIdPostfix).Aggregate((i, j) => i + "_" + j);

            string relationAlias = wrappedDbItemMapper.RelationName + "_" + uniqueAliasPostfix;
            if (parentRelated != null)
            {
                relationAlias = parentRelated.RelationAlias + "_" + relationAlias;
                publicRelationAliasSet = parentRelated.PublicRelationAlias + "_" + relationAlias;
            }
            RelationAlias = relationAlias;

            if (String.IsNullOrEmpty(stringId)) {
                stringId = relationAlias;
            }

            // A custom sub-select, when set, replaces the wrapped mapper's read relation as the
            // join source.
            var readRelationName = customSubSelectQuery ?? wrappedDbItemMapper.ReadRelationName;

            // Starts the join text as "<source> <alias> ON (<fk on alias> = <key on parent
            // alias>". The bracket is left open so the static conditions can be appended before it
            // is closed.
            var fromPart = readRelationName + " " + relationAlias + " ON (" +
                           foreignKey.GetSelectAttrib(relationAlias) + " = " + itemKey.GetSelectAttrib(ParentRelationAlias);
            var parameters = new ParamDictionary();
            foreach (var staticValue in staticValues) {
                // Each parameter name comes from the attribute's select-as name under this alias,
                // which keeps parameters distinct across differently aliased joins.
                var aliasedParam = ParameterUtils.GetSqlParameter(staticValue.StaticValue, staticValue.AttributeDefinition, staticValue.AttributeDefinition.GetSelectAs(relationAlias));
                fromPart += $" AND {staticValue.AttributeDefinition.GetSelectAttrib(relationAlias)} = :{aliasedParam.Key}";

                parameters.Add(aliasedParam.Key, aliasedParam.Value);
            }

            fromPart += ")";
            var wrappedValue = new RelatedDbAttributeDefinitionProxy(stringId,
                                                                     valueDef,
                                                                     this,
                                                                     relationAlias,
                                                                     fromPart,
                                                                     parameters) {LabelFormat = labelFormat};
            
            if (!String.IsNullOrEmpty(publicRelationAliasOverride))
            {
                // Underscores are removed from the postfix before it is appended to the override.
                // Example: postfix "A_B" contributes "AB".
                string overridingId = publicRelationAliasOverride + "_" + uniqueAliasPostfix.Replace("_", String.Empty);
                wrappedValue.OverridePublicId(overridingId);
            }

            if (!longLabelFormat.IsNullOrEmpty()) {
                wrappedValue.OverrideLongLabel(longLabelFormat);
            }
            // The proxy is read-only if either the definition forces it or the wrapped attribute
            // itself is read-only.
            wrappedValue.IsReadOnly = alwaysReadOnly || valueDef.IsReadOnly;
            return wrappedValue;
        }

        /// <summary>
        /// Copies this definition's settings and aliases under the given parent; the static value
        /// list stays shared with this instance.
        /// </summary>
        public IRelatedItemDefinitionBase CloneWithParent(IRelatedItemDefinitionBase parentRelatedDefinition)
        {
            return new SingleInverseRelatedItemDefinition<TDbItem, TWrappedItem>(this, parentRelatedDefinition);
        }

        /// <summary>
        /// Builds the same join as GetAttributeDefinition for caller-supplied aliases, without
        /// changing any state. Parent "P" and alias "ORDER_XX" give a join alias "P_ORDER_XX". The
        /// join compares the owner key on "P" and returns the condition values as parameters.
        /// </summary>
        public void GetFromPart(string parentRelatedAlias, string definitionRelationAlias, out string fromPartRes, out Dictionary<string, object> joinParams) {
            var relationAlias = $"{parentRelatedAlias}_{definitionRelationAlias}";

            var wrappedDbItemMapper = DbItemMapperManager.GetInstance<TWrappedItem>();
            var readRelationName = customSubSelectQuery ?? wrappedDbItemMapper.ReadRelationName;
            var fromPart = $"{readRelationName} {relationAlias} ON ({foreignKey.GetSelectAttrib(relationAlias)} = {itemKey.GetSelectAttrib(parentRelatedAlias)}";
            var parameters = new ParamDictionary();
            foreach (var staticValue in staticValues)
            {
                var aliasedParam = ParameterUtils.GetSqlParameter(staticValue.StaticValue, staticValue.AttributeDefinition, staticValue.AttributeDefinition.GetSelectAs(relationAlias));
                fromPart += $" AND {staticValue.AttributeDefinition.GetSelectAttrib(relationAlias)} = :{aliasedParam.Key}";

                parameters.Add(aliasedParam.Key, aliasedParam.Value);
            }

            fromPart += ")";
            fromPartRes = fromPart;
            joinParams = parameters;
        }
        
        /// <summary>
        /// Each wrapped instance is stored on the owner under this definition object, so every
        /// definition yields its own instance. One is created and attached on first access.
        /// </summary>
        public DbParametricItem GetOrCreateRelatedObject(DbParametricItem forItem)
        {
            DbParametricItem wrappedItem;
            if(forItem.TryGetContainedItem(this, out wrappedItem))
            {
                return wrappedItem;
            }
            var newWrappedItem = CreateRelatedObject();
            forItem.AddContainedItem(this, newWrappedItem);
            return newWrappedItem;
        }

        /// <summary>
        /// Unlike GetOrCreateRelatedObject, this never creates an instance; it returns whatever
        /// TryGetContainedItem places in the out value.
        /// </summary>
        public DbParametricItem GetRelatedObject(DbParametricItem forItem) {
            DbParametricItem wrappedItem;
            forItem.TryGetContainedItem(this, out wrappedItem);
            return wrappedItem;
        }

        /// <summary>
        /// Projects an attribute of the wrapped item onto the owner through this relation's join.
        /// It returns null for proxies that are already related and for definitions that are not
        /// context definitions. It uses the current RelationAlias, so Build, GetAttributeDefinition
        /// or cloning must have set it first.
        /// </summary>
        public WrappedDbAttributeDefinitionProxy WrapAttributeDefinition(DbAttributeDefinition definition)
        {
            if (definition is RelatedDbAttributeDefinitionProxy) {
                //Related of a related shall never be wrapped again.
                return null;
            }
            //Do not wrap non context ones, like bounditembefore, as they are only global
            if (!(definition is IContextDbAttributeDefinition)) {
                return null;
            }

            var wrappedDbItemMapper = DbItemMapperManager.GetInstance<TWrappedItem>();
            var relationAlias = RelationAlias;
            var readRelationName = customSubSelectQuery ?? wrappedDbItemMapper.ReadRelationName;
            var fromPart = $"{readRelationName} {relationAlias} ON ({foreignKey.GetSelectAttrib(relationAlias)} = {itemKey.GetSelectAttrib(ParentRelationAlias)}";
            var parameters = new ParamDictionary();
            foreach (var staticValue in staticValues)
            {
                var aliasedParam = ParameterUtils.GetSqlParameter(staticValue.StaticValue, staticValue.AttributeDefinition, staticValue.AttributeDefinition.GetSelectAs(relationAlias));
                fromPart += $" AND {staticValue.AttributeDefinition.GetSelectAttrib(relationAlias)} = :{aliasedParam.Key}";

                parameters.Add(aliasedParam.Key, aliasedParam.Value);
            }
            fromPart += ")";

            var wrappedValue = new WrappedDbAttributeDefinitionProxy(definition, this, fromPart, parameters) {LabelFormat = labelFormat};
            if (!longLabelFormat.IsNullOrEmpty()) {
                wrappedValue.OverrideLongLabel(longLabelFormat);
            }

            // Unlike GetAttributeDefinition, only the forced flag makes this proxy read-only; the
            // wrapped definition's own read-only state is not consulted.
            if (alwaysReadOnly) {
                wrappedValue.IsReadOnly = true;
            }
            return wrappedValue;
        }
        
        /// <summary>
        /// A new wrapped item whose value is still empty counts as unmodified, so an untouched
        /// placeholder never leads to an insert.
        /// </summary>
        public bool IsModified(DbParametricItem wrappedItem) {
            if (wrappedItem.IsNew && IsEmptyValueOnItem(wrappedItem)) {
                return false;
            }

            return (wrappedItem.IsModified);
        }

        /// <summary>
        /// The new() constraint on TWrappedItem allows this parameterless construction.
        /// </summary>
        private static TWrappedItem CreateRelatedObject()
        {
            return Activator.CreateInstance<TWrappedItem>();
        }

        /// <summary>
        /// An item counts as empty when the attribute for valueDef reports IsEmpty.
        /// </summary>
        private bool IsEmptyValueOnItem(DbParametricItem wrappedItem) {
            var valDef = valueDef;
            if (valDef != null) {
                return wrappedItem.GetAttribute(valDef).IsEmpty;
            }
            return wrappedItem.GetValue(valueDef) == null;
        }

        /// <summary>
        /// Returns true without any database call when nothing changed. Otherwise it copies the
        /// static values and the owner's key into the wrapped item, then either deletes the item
        /// when its value is empty or saves it. The result is the persister's success flag.
        /// </summary>
        public bool PersistValue(DbParametricItem wrappedItem, DbParametricItem forItem, ISqlExecuter executer)
        {
            if (!IsModified(wrappedItem))
            {
                return true;
            }

            foreach (var staticValue in staticValues) {
                staticValue.AttributeDefinition.LoadPersistedValue(staticValue.StaticValue, wrappedItem);
            }

            // The foreign key is taken from the owner's key value at save time, so the owner's key
            // must already be set.
            foreignKey.LoadPersistedValue(forItem.GetValue(itemKey), wrappedItem);

            // In debug builds, a foreign key that is not a key, either on this definition or on
            // the wrapped item's matching attribute, throws. The one exception is the foreign key
            // with string id "parent_occurrence_id".
            if (GaltenixInfo.DebugBuild()) {
                var defFromWrappedItemForeignKey = wrappedItem.Attributes.FirstOrDefault(d => d.Definition.StringId == foreignKey.StringId)?.Definition;
                 
                if (!foreignKey.IsKey || (defFromWrappedItemForeignKey != null && !defFromWrappedItemForeignKey.IsKey())) {
                    if (foreignKey.StringId != "parent_occurrence_id") {
                        throw new OrmException($"Single contained item, but wrappeditem foreign key is not key. CRUD will likely fail! Definition on wrappedItem: '{defFromWrappedItemForeignKey?.StringId}', is key? {defFromWrappedItemForeignKey?.IsKey()}. InverseRelatedDef '{foreignKey.StringId}', is key? {foreignKey.IsKey}.");
                    }
                }
            }
            
            // Keeps the wrapped item's navigation property pointing at the owner instance,
            // alongside the raw key value set above.
            if (foreignKeyRel != null) {
                foreignKeyRel.PropertyInfo.SetValue(wrappedItem, forItem);
            }
            var saver = new DbItemPersisterBase<TWrappedItem>(DbItemMapperManager.GetInstance<TWrappedItem>(), executer);
            // An emptied value means the wrapped row is removed rather than stored with an empty
            // value.
            if (IsEmptyValueOnItem(wrappedItem)) {

                if (saver.Delete((TWrappedItem) wrappedItem)) {
                    //We are supposed to delete the pseudo item, because no attribute is set, but to always hold a reference from wrappingItem,
                    //Forasmuch as it conforms to how a filled Rev_wrap_single appears - we pretty up the object after the deletion.
                    forItem.TryRemoveContainedItem(this);
                    // The replacement wrapper gets the value attribute created up front, so later
                    // reads find an empty attribute rather than none.
                    var emptiedWrapper = CreateRelatedObject();
                    valueDef.CreateAttribute(emptiedWrapper);
                    forItem.AddContainedItem(this, emptiedWrapper);
                    return true;
                }
                // If the delete fails, the old wrapped item stays attached to the owner.
                return false;
            }

            return saver.Save((TWrappedItem) wrappedItem);
        }

        /// <summary>
        /// True when there are no static values, or exactly one whose value equals the argument.
        /// Two or more static values always give false.
        /// </summary>
        public bool IsSinglePropertyFor(object staticValue)
        {
            return staticValues.Count == 0 || (staticValues.Count == 1 && staticValues.First().StaticValue.Equals(staticValue));
        }

        /// <summary>
        /// An immutable record of one static join condition: the value compared, the alias postfix
        /// it contributes, and the wrapped attribute it applies to.
        /// </summary>
        private class StaticValueInfo
        {
            public StaticValueInfo(object staticValue, string attributeIdPostfix, DbValueAttributeDefinition attributeDefinition)
            {
                AttributeDefinition = attributeDefinition;
                StaticValue = staticValue;
                AttributeIdPostfix = attributeIdPostfix;
            }

            public string AttributeIdPostfix { get; private set; }
            public object StaticValue { get; private set; }
            public DbValueAttributeDefinition AttributeDefinition { get; private set; }
        }

        /// <summary>
        /// Throws OrmException with the given message when the condition is false.
        /// </summary>
        private void AssertPrerequisite(bool condition, string message) {
            if (!condition)
            {
                throw new OrmException(message);
            }
        }
    }
}
