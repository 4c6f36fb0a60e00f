/*
 * Extends IDisplayablePropertiesProvider for one linked item. It exposes toolbar buttons, the
 * external item, the link, the attribute configuration and a per-property out-of-sync check. The
 * generic variant adds a typed Item, covariant in TItem, which must be a DbParametricItem with a
 * parameterless constructor.
 */
using System.Collections.ObjectModel;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.Property;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public interface ILinkedItemDisplayablePropertiesProvider : IDisplayablePropertiesProvider
	{
		ObservableCollection<IToolbarButtonViewModel> Buttons { get; }
		IExternalItem ExternalItem { get; }
		ILinkedItem<IExternalItem, IParametricItem> LinkedItem { get; }
		IAttributeConfiguration Config { get; }
		bool IsOutOfSync(IDisplayablePropertyDefinition property);
	}

	public interface ILinkedItemDisplayablePropertiesProvider<out TItem> : ILinkedItemDisplayablePropertiesProvider
		where TItem : DbParametricItem, new()
	{
		TItem Item { get; }
	}
}
