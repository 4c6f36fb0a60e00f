/*
 * Turns a general item properties provider into a linked-item provider. Icon, label, subtitle,
 * read-only state and property building are handed to the wrapped inner provider. SetItem gives
 * each item to the inner provider before the base class takes it. The property groups are built by
 * the inner provider with the mapper passed to this constructor. While no item is set, the icon is
 * null, the texts are empty and the provider is read-only.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property;
using Frontend.Controls.WPF.Property;
using Integration.Concepts;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public abstract class LinkedWrappedDisplayablePropertiesProvider<TItem> : LinkedItemDisplayablePropertiesProviderBase<TItem>
        where TItem : DbParametricItem, new()
    {
        private readonly DbParametricItemDisplayablePropertiesProvider<TItem> innerDisplayablePropertiesProvider;
        private readonly IItemPropertyMapper<TItem> propertyMapper;

        protected LinkedWrappedDisplayablePropertiesProvider(DbParametricItemDisplayablePropertiesProvider<TItem> innerDisplayablePropertiesProvider, IItemPropertyMapper<TItem> propertyMapper, IDbItemBuilder<TItem> itemBuilder, ISyncDirectionIconFactory syncDirectionIconFactory, ILinkedItemAttributeConfigurationProvider configProvider) : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            this.innerDisplayablePropertiesProvider = innerDisplayablePropertiesProvider;
            this.propertyMapper = propertyMapper;
        }

        public override object Icon => this.Item != null ? this.innerDisplayablePropertiesProvider.Icon : null;

        public override string Label => this.Item != null ? this.innerDisplayablePropertiesProvider.Label : string.Empty;

        public override string SubTitle => this.Item != null ? this.innerDisplayablePropertiesProvider.SubTitle : string.Empty;

        /// <summary>
        /// With no item the provider counts as read-only; otherwise it is read-only exactly when
        /// the inner provider is.
        /// </summary>
        public override bool IsReadOnly => this.Item == null || this.innerDisplayablePropertiesProvider.IsReadOnly;

        protected override void SetItem(TItem item)
        {
            // The inner provider is loaded first, so it already holds the new item by the time
            // base.SetItem runs.
            this.innerDisplayablePropertiesProvider.Load(item);
            base.SetItem(item);
        }

        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            return this.innerDisplayablePropertiesProvider.GetDisplayablePropertiesGroupCollection(this.propertyMapper);
        }
    }
}
