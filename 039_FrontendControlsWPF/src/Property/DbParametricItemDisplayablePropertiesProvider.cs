/*
 * Exposes one DbParametricItem of type TItem to a property pane. It decides which attribute
 * definitions are shown, reads and writes their values on the loaded item, and saves the item
 * through the database persisters. Load must run before GetValue, SetValue, IsNew or Save, because
 * they all go through Item. Getter and setter overrides registered per definition with
 * OverrideGetValue and OverrideSetValue take precedence over the item's own GetValue and SetValue.
 * Subclasses supply Label, Icon and IsReadOnly, and may narrow the shown attributes or hook
 * validation and post-save steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Frontend.WPF.Property;
using System.Runtime.CompilerServices;

namespace Frontend.Controls.WPF.Property
{
    public abstract class DbParametricItemDisplayablePropertiesProvider<TItem> : IDisplayablePropertiesProvider where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Keyed by attribute definition, with at most one override per definition; registering
        /// again for the same definition replaces the earlier delegate.
        /// </summary>
        private readonly Dictionary<AttributeDefinition, Func<AttributeDefinition, TItem, object>> overrideGetValues;
        private readonly Dictionary<AttributeDefinition, Action<AttributeDefinition, TItem, object>> overrideSetValues;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        protected DbParametricItemDisplayablePropertiesProvider(ISqlExecuter executer, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            Executer = executer;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            overrideGetValues = new Dictionary<AttributeDefinition, Func<AttributeDefinition, TItem, object>>();
            overrideSetValues = new Dictionary<AttributeDefinition, Action<AttributeDefinition, TItem, object>>();
            DisplayablePropertyBuilder = new DisplayablePropertyBuilder<TItem>();
        }

        public abstract string Label { get; }

        public virtual string SubTitle
        {
            get { return String.Empty; }
        }

        public abstract object Icon { get; }

        public virtual bool IsUnlockable
        {
            get { return false; }
        }
        public bool IsNew
        {
            get { return Item.IsNew; }
        }

        public IList<IPropertyAction> PropertyActions { get; set; }

        public IEnumerable<IAttributeDefinition> GetAttributeDefinitions()
        {
            // Only attribute-backed definitions contribute, and each is unwrapped to its attribute
            // definition. Other displayable definitions, such as labels, are dropped by OfType.
            return GetDisplayablePropertyDefinitions().OfType<IDisplayableAttributeDefinition>().Select(def => def.Definition).AsList();
        }

        public TItem Item { get; private set; }

        public DisplayablePropertyBuilder<TItem> DisplayablePropertyBuilder { get; }
        protected ISqlExecuter Executer { get; }

        public virtual IList<AttributeDefinition> GetAttributesForPropertyPane(IItemPropertyMapper<TItem> propertyMapper)
        {
            // A property is shown when it has a non-empty label or when IsDynGui reports it.
            // Subclasses override this to change the pane content, and both the definition list
            // and the group collection are built from its result.
            return propertyMapper.GetAllProperties().Where(prop => !String.IsNullOrEmpty(prop.Label) || prop.IsDynGui()).AsList();
        }

        public virtual IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection()
        {
            return GetDisplayablePropertiesGroupCollection(itemPropertyMapperFactory.Get<TItem>());
        }

        public virtual IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(
            IItemPropertyMapper<TItem> propertyMapper)
        {
            // Groups the definitions that GetAttributesForPropertyPane returns for the mapper
            // supplied by the factory.
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(
                GetAttributesForPropertyPane(itemPropertyMapperFactory.Get<TItem>()).ToList<IDisplayablePropertyDefinition>());
        }

        public virtual IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            return GetAttributesForPropertyPane(itemPropertyMapperFactory.Get<TItem>()).ToList<IDisplayablePropertyDefinition>();
        }

        public virtual bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // The provider-wide flag wins: when IsReadOnly is true, every property is read-only
            // whatever its own definition says.
            return IsReadOnly || definition.IsReadOnly;
        }

        public abstract bool IsReadOnly { get; }

        public virtual bool ValidateChangesBeforeSave(IEnumerable<IProperty> properties)
        {
            return true;
        }

        public virtual void PerformPostSaveActions(IEnumerable<IProperty> properties, bool itemIsNew = false)
        {
        }

        public object GetValue(IDisplayablePropertyDefinition property)
        {
            IDisplayableAttributeDefinition attributeProp;
            if ((attributeProp = property as IDisplayableAttributeDefinition) != null)
            {
                var def = attributeProp.Definition;
                if (def is DbAttributeDefinition)
                {
                    // For a database-backed attribute, an existing item that does not hold the
                    // attribute yields null. A new item falls through to the override or to the
                    // item's own value.
                    if (!Item.HasAttribute(def) && !IsNew)
                    {
                        return null;
                    }
                }
                // A registered getter override replaces the item's lookup entirely.
                if (overrideGetValues.ContainsKey(def))
                {
                    return overrideGetValues[def](def, Item);
                }
                return Item.GetValue(def);
            }
            // Label entries carry no value, so they read as null instead of throwing.
            if (property is LabelProperty)
            {
                return null;
            }
            throw new InvalidOperationException(
                "Can not get value on other definitions than IDisplayableAttributeDefinition");
        }

        public void SetValue(IDisplayablePropertyDefinition property, object value)
        {
            IDisplayableAttributeDefinition attributeProp;
            if ((attributeProp = property as IDisplayableAttributeDefinition) != null)
            {
                var def = attributeProp.Definition;
                // A setter override takes over fully, and the item's SetValue is not called for
                // that definition.
                if (overrideSetValues.ContainsKey(def))
                {
                    overrideSetValues[def](def, Item, value);
                    return;
                }
                Item.SetValue(def, value);
                return;
            }
            // Unlike GetValue, this method does not accept a LabelProperty; one reaches this
            // throw.
            throw new InvalidOperationException(
                "Can not set value on other definitions than IDisplayableAttributeDefinition");
        }

        public virtual void Load(object forItem)
        {
            // The cast throws when forItem is not a TItem. The item is held by reference, so
            // SetValue changes this very object.
            Item = (TItem)forItem;
        }

        public virtual bool Save()
        {
            // Each call builds a new persister from the mapper for TItem and the executer given at
            // construction, and returns its result as is.
            return new DbItemPersisterBase<TItem>(DbItemMapperManager.GetInstance<TItem>(), Executer).Save(Item);
        }

        public virtual bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            // Every provider passed in must be of this same closed type, or Cast throws once the
            // items are enumerated by the persister. All the items are then saved in one
            // MultiDbItemPersister call.
            var items = providers.Cast<DbParametricItemDisplayablePropertiesProvider<TItem>>().Select(p => p.Item);
            return new MultiDbItemPersister<TItem>(DbItemMapperManager.GetInstance<TItem>(), Executer).Save(items);
        }

        public void OverrideGetValue(AttributeDefinition overrideForDefinition, Func<AttributeDefinition, TItem, object> getValueAction)
        {
            overrideGetValues[overrideForDefinition] = getValueAction;
        }

        public void OverrideSetValue(AttributeDefinition overrideForDefinition, Action<AttributeDefinition, TItem, object> setValueAction)
        {
            overrideSetValues[overrideForDefinition] = setValueAction;
        }

        protected AttributeDefinition GetCanUnlockAttributeDef()
        {
            // A new item has no id yet, so there is nothing to check and null is returned.
            if (Item.IsNew)
            {
                return null;
            }

            // Builds a boolean select attribute whose SQL calls a database function named after
            // TItem's type name and passes the item's id column. For example, for a type named
            // Room the expression reads (assert_user_can_take_Room(Room.<id StringId>)).
            return new DbSelectAttributeDefinitionBuilder<TItem>("can_unlock_TItem",
                $"(assert_user_can_take_{typeof(TItem).Name}({typeof(TItem).Name}.{Item.GetIdAttribute().Definition.StringId}))")
                .WithLabel($"can_unlock_{nameof(TItem)}").WithAttributeType(new AttributeType(AttributeDataType.Bool)).Build();
        }
    }
}
