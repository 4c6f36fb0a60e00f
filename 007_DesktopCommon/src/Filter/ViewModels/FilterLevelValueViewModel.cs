/*
 * Mirrors the value of one value-selector view: values set in code are pushed to the view, and
 * edits made in the view are reported through Changed.
 */
using System.Security.RightsManagement;
using Desktop.Common.Filter.Views.ValueSelectors;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.ViewModels
{
	public class FilterLevelValueViewModel : ViewModelBase<IValueSelector>
	{
		private object value;
		private bool isReadOnly;
		public WeakEvent Changed = new WeakEvent();

		public FilterLevelValueViewModel (IValueSelector view)
			: base(view)
		{
			View.ValueChanged += () => OnValueChanged(View.Value);
			// Takes the view's starting value, which the setter also writes back to the view.
			Value = View.Value;
		}

		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				isReadOnly = value;
				Notify(() => IsReadOnly);
				View.SetReadOnly(isReadOnly);
			}
		}

		public object Value
		{
			get { return value; }
			set
			{
				this.value = value;
				View.SetValue(Value);
				Notify(() => Value);
			}
		}

		private void OnValueChanged (object value)
		{
			Value = value;
			// Changed fires only for edits coming from the view. Assigning Value in code raises no
			// Changed.
			Changed.Fire();
		}
	}
}
