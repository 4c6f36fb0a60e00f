/*
 * Returns the displayable-properties provider for a given linked item, which pairs an external
 * item with a parametric item.
 */
using Domain;
using Integration.Concepts;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Frontend.Controls.WPF.Property;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Property;
using Ninject;
using System.Windows.Controls;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public interface ILinkedItemDisplayablePropertiesProviders
	{
		ILinkedItemDisplayablePropertiesProvider Get(ILinkedItem<IExternalItem, IParametricItem> linkedItem);
	}
}
