/*
 * Connects a WPF user control to a MultiSelectValueSelectorBase view model taken from its
 * DataContext. It passes value reads, value writes and read-only state through to the view model,
 * and re-raises the view model's ValueChanged as its own.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Filter.ViewModels.ValueSelectors;

using Frontend.WPF.View;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public partial class MultiSelectDropDownValueSelectView : UserControl, IValueSelector, IView
	{
		public MultiSelectDropDownValueSelectView()
		{
			InitializeComponent();
			ValueChanged = new Infrastructure.Notification.WeakEvent();
			DataContextChanged += OnDataContextChanged;
		}

		public Infrastructure.Notification.WeakEvent ValueChanged { get; set; }

		public MultiSelectValueSelectorBase ViewModel
		{
			// DataContext must be a MultiSelectValueSelectorBase, or this cast throws.
			get { return (MultiSelectValueSelectorBase)DataContext; }
		}

		public object Value
		{
			get { return ViewModel.GetSelectedFilterValues(); }
		}

		public void SetValue(object value)
		{
			ViewModel.SetSelectedValue(value);
		}

		public void SetReadOnly(bool isReadOnly)
		{
			ViewModel.IsEnabled = !isReadOnly;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Because the handler unsubscribes itself first, only the first DataContext's
			// ValueChanged is forwarded; a later DataContext replacement is not followed.
			DataContextChanged -= OnDataContextChanged;
			ViewModel.ValueChanged += () => ValueChanged.Fire();
		}
	}
}
