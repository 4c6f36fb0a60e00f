/*
 * Defines callbacks for property edits on linked items: one when saving is requested, one when
 * items are added, and one to reset.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Integration.Concepts.Model;
using Desktop.Common.Property;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public interface ILinkedItemDisplayablePropertySaver
	{
		void OnSaveRequested(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg);
		void OnAdded(IEnumerable<ILinkedItem<IExternalItem, IParametricItem>> items, PropertyControlViewModelSaveEventArgs eventArg);
		void OnReset();
	}
}
