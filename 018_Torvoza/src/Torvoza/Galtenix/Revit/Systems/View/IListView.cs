/*
 * Contract for a list view that reports its selection as a plain non-generic IList whenever the
 * selection changes.
 */
using System;
using System.Collections;
using Torvoza.Galtenix.Revit.Systems.ViewModel;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Systems.View
{
	public interface IListView : IView
	{
		event Action<IList> SelectionChangedEvent;
	}
}
