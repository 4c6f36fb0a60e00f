/*
 * Supplies the values shown and edited in a property grid for one item that is linked to a single
 * external item. OnLoad must run first: it stores the item, reloads it with every attribute
 * definition, and then stores the external item. Reads and writes try three sources in order: a
 * delegate registered for that attribute, then the external item when the attribute is configured
 * to flow to the external application, and finally the item itself. IsOutOfSync compares the
 * external value with the item's value for a mapped attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Desktop.Articles;
using Desktop.Common.Toolbar.Controls;
using Desktop.Rooms;
using Desktop.Systems;
using Frontend.Controls.WPF.Property;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Languages;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Infrastructure.Property;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public abstract class LinkedItemDisplayablePropertiesProviderBase<TItem> : LinkedItemDisplayablePropertiesProviderBase, ILinkedItemDisplayablePropertiesProvider<TItem>
		where TItem : DbParametricItem, new()
	{
		private readonly Dictionary<AttributeDefinition, GetValueAction> overrideGetValues = new Dictionary<AttributeDefinition, GetValueAction>();
		private readonly Dictionary<AttributeDefinition, SetValueAction> overrideSetValues = new Dictionary<AttributeDefinition, SetValueAction>();

		public delegate object GetValueAction(AttributeDefinition attribute, TItem item);
		public delegate void SetValueAction(AttributeDefinition attribute, TItem item, object value);

		private readonly IDbItemBuilder<TItem> itemBuilder;

		private TItem item;
		private IExternalItem externalItem;

		protected global::Frontend.Controls.WPF.Property.DisplayablePropertyBuilder<TItem> DisplayablePropertyBuilder { get; } = new global::Frontend.Controls.WPF.Property.DisplayablePropertyBuilder<TItem>();

		public override bool IsNew => Item?.IsNew ?? false;
		public TItem Item => item;
		public IExternalItem ExternalItem => externalItem;
		public ObservableCollection<IToolbarButtonViewModel> Buttons { get; }
		public ILinkedItem<IExternalItem, IParametricItem> LinkedItem { get; private set; }
		protected IDbItemMapper<TItem> Mapper => itemBuilder.Mapper;
		protected IDbItemBuilder<TItem> ItemBuilder => itemBuilder;

		protected LinkedItemDisplayablePropertiesProviderBase(IDbItemBuilder<TItem> itemBuilder, ISyncDirectionIconFactory syncDirectionIconFactory, ILinkedItemAttributeConfigurationProvider configProvider)
			: base(configProvider, syncDirectionIconFactory)
		{
			// The builder backs Mapper and ItemBuilder and is used by LoadAllAttributes to reload
			// the item.
			this.itemBuilder = itemBuilder;
			Buttons = new ObservableCollection<IToolbarButtonViewModel>();
		}

		public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
		{
			// For attributes that flow to the external application, read-only status comes from
			// the external attribute. With no external definition there is nothing to write to, so
			// the property is read-only.
			if (TryFindMatchingMappedItem(definition, out var configElement) && configElement.Direction == AttributeConfigurationElementDirection.ToExternalApplication)
			{
				if (configElement.ExternalAttributeDefinition == null)
					return true;
				return configElement.ExternalAttributeDefinition.IsReadOnly;
			}
			return base.IsPropertyReadOnly(definition);
		}

		public override void SetValue(IDisplayablePropertyDefinition property, object value)
		{
			// Before OnLoad has supplied an item, values are silently dropped instead of raising
			// an error.
			if (Item != null)
			{
				if (property is IDisplayableAttributeDefinition adef)
				{
					var definition = adef.Definition;
					// A registered override wins over the external mapping, which wins over
					// writing to the item directly.
					if (overrideSetValues.TryGetValue(definition, out var action))
						action(definition, Item, value);
					else if (TryFindMatchingMappedItem(property, out var configElement) && configElement.Direction == AttributeConfigurationElementDirection.ToExternalApplication)
						SetExternalItemValue(new ElementValue(value, configElement.GaltenixAttributeDefinition.AttributeType.UnitType), configElement);
					else
						Item.SetValue(definition, value);
				}
				else
					throw new InvalidOperationException("Can not set value on other definitions than IDisplayableAttributeDefinition");
			}
		}

		public virtual bool SetExternalItemValue(ElementValue value, IAttributeConfigurationElement configurationElement) => ExternalItem.SetElementValue(value, configurationElement.ExternalAttributeDefinition, true, true);

		public bool IsOutOfSync(IDisplayablePropertyDefinition property)
		{
			// With nothing loaded, a property never counts as out of sync.
			if (Item == null || ExternalItem == null)
				return false;
			if (!TryFindMatchingMappedItem(property, out var configElement))
				return false;
			// A mapped element with no external definition is always reported as out of sync.
			if (configElement.ExternalAttributeDefinition == null)
				return true;
			if (configElement.GaltenixAttributeDefinition is DbAttributeDefinition)
				return false;
			// The request carries the item attribute's type, so the external value is fetched for
			// that type.
			SyncDataManagerBase<TItem>.RequestType request = new SyncDataManagerBase<TItem>.RequestType(configElement.GaltenixAttributeDefinition.AttributeType);
			var externalValue = ExternalItem.GetElementValue(configElement.ExternalAttributeDefinition, request)?.Value;
			var galtenixValue = Item.GetValue(configElement.GaltenixAttributeDefinition);
			// object.Equals treats two nulls as equal and otherwise compares boxed values by type
			// as well as value, so an int 5 and a double 5.0 count as different.
			return !Equals(externalValue, galtenixValue);
		}

		public override object GetValue(IDisplayablePropertyDefinition property)
		{
			// Every property reads as null until an item has been loaded.
			if (Item == null)
				return null;
			if (property is IDisplayableAttributeDefinition displayableAttributeDefinition)
			{
				var definition = displayableAttributeDefinition.Definition;
				// Precedence matches SetValue. For externally flowing attributes the external
				// value is shown, or null when no external definition exists.
				if (overrideGetValues.TryGetValue(definition, out var action))
					return action(definition, Item);
				else if (TryFindMatchingMappedItem(property, out var configElement) && configElement.Direction == AttributeConfigurationElementDirection.ToExternalApplication)
					return configElement.ExternalAttributeDefinition == null
						       ? null
						       : ExternalItem
						              .GetElementValue(configElement.ExternalAttributeDefinition, new SyncDataManagerBase<TItem>.RequestType(configElement.GaltenixAttributeDefinition.AttributeType))
						              ?.Value;
				else if (definition is DbAttributeDefinition dbAttributeDefinition && !Item.HasAttribute(dbAttributeDefinition) && !IsNew)
					return null;

				// A database attribute that an existing item lacks reads as null, but a new item
				// still falls through to here.
				return Item.GetValue(definition);
			}
			else if (property is CustomProperty)
				return null;
			else
				throw new InvalidOperationException("Can not get value on other definitions than IDisplayableAttributeDefinition");
		}

		public void OverrideGetValue(AttributeDefinition overrideForDefinition, GetValueAction getValueAction)
		{
			// A second registration for the same definition replaces the first one.
			overrideGetValues[overrideForDefinition] = getValueAction;
		}

		public void OverrideSetValue(AttributeDefinition overrideForDefinition, SetValueAction setValueAction)
		{
			// The override is consulted by SetValue before any external mapping.
			overrideSetValues[overrideForDefinition] = setValueAction;
		}

		protected virtual void SetItem(TItem item) => this.item = item;
		protected virtual void SetExternalItem(IExternalItem externalItem) => this.externalItem = externalItem;

		protected sealed override void OnLoad(object forItem)
		{
			// Loading null clears both the item and the external item, so later reads return null
			// and writes do nothing.
			if (forItem is null)
			{
				SetItem(null);
				SetExternalItem(null);
			}
			else if (forItem is ILinkedItem < IExternalItem, IParametricItem > linkedItem
			         && linkedItem.GaltenixItem is TItem
			         && linkedItem.ExternalElements == null)
			{
				// Supports item with only one external item
				LinkedItem = linkedItem;
				// The item is stored and fully reloaded before the external item is set. An
				// override of SetItem therefore sees an item whose attributes are not loaded yet
				// and no external item.
				SetItem(LinkedItem.GaltenixItem as TItem);
				LoadAllAttributes(Item);
				SetExternalItem(LinkedItem.ExternalElement);
			}
			else
				throw new NotSupportedException($"Only ILinkedItems for '{typeof(TItem).Name}' and one external item supported");
		}

		private void LoadAllAttributes(TItem item)
		{
			// Every definition reported by the base class is reloaded, not only those shown in the
			// grid.
			var allDefinitions = GetAttributeDefinitions().AsReadOnly();
			itemBuilder.Reload(item, allDefinitions);
		}
	}
}
