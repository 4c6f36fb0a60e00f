/*
 * Holds the condition choices offered for one attribute and the selected one, and announces each
 * selection through Changed.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.Views;
using Domain.Services.Filter;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.ViewModels
{
	public class FilterLevelConditionViewModel : ViewModelBase<FilterLevelConditionView>
	{
		private ConditionFactory selectedFactory;
		private bool isReadOnly;
		public WeakEvent<ConditionFactory> Changed = new WeakEvent<ConditionFactory>();

		public FilterLevelConditionViewModel (FilterLevelConditionView view, IList<ConditionFactory> filterFactories)
			: base(view)
		{
			FilterFactories = filterFactories;
			// The first choice is selected during construction, so Changed fires before any
			// handler can attach. An empty list makes First throw.
			SelectedFactory = FilterFactories.First();
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				isReadOnly = value;
				Notify(() => IsReadOnly);
			}
		}

		public IList<ConditionFactory> FilterFactories { get; private set; }

		public ConditionFactory SelectedFactory
		{
			set
			{
				// Matching by Label means the stored factory is the instance from FilterFactories,
				// which is not necessarily the object that was assigned.
				selectedFactory = FilterFactories.First(x => x.Label == value.Label);
				Notify(() => SelectedFactory);
				Changed.Fire(SelectedFactory);
			}
			get { return selectedFactory; }
		}
	}
}
