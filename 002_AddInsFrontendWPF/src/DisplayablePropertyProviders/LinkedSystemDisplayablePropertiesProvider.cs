/*
 * Fixes the wrapped linked-item provider to Domain.System items, with a system properties provider
 * as the inner provider. It adds no behavior: the constructor passes every dependency unchanged to
 * the generic base. Being abstract, it still needs a subclass before it can be used.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property;
using Infrastructure.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Integration.Concepts;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    public abstract class LinkedSystemDisplayablePropertiesProvider : LinkedWrappedDisplayablePropertiesProvider<Domain.System>
    {
        protected LinkedSystemDisplayablePropertiesProvider(Desktop.Systems.PropertyPane.SystemDisplayablePropertiesProvider innerDisplayablePropertiesProvider, IItemPropertyMapper<Domain.System> propertyMapper, IDbItemBuilder<Domain.System> itemBuilder, ISyncDirectionIconFactory syncDirectionIconFactory, ILinkedItemAttributeConfigurationProvider configProvider) : base(innerDisplayablePropertiesProvider, propertyMapper, itemBuilder, syncDirectionIconFactory, configProvider)
        {
        }
    }
}
