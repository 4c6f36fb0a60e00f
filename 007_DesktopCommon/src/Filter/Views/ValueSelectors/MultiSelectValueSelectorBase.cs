/*
 * Base for multi-select filter value lists. It loads all options once from a provider, tracks the
 * selected ones in CurrentSelectedOptions as each option reports a selection change, and rebuilds
 * the label and raises ValueChanged on every change. Derived classes decide how selected options
 * become a filter string and a label, and how a stored value selects options.
 */
using System.Collections.ObjectModel;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public abstract class MultiSelectValueSelectorBase : PropertyChangedImpl
    {
        private string label;
        private bool isEnabled;

        protected MultiSelectValueSelectorBase(IValueViewModelProvider viewModelProvider)
        {
            ValueChanged = new Infrastructure.Notification.WeakEvent();
            CurrentSelectedOptions = new ObservableCollection<MultiSelectRelationValueViewModel>();
			var options = viewModelProvider.GetAll().AsList();
			foreach (var option in options)
            {
				// Handlers are attached before the options are exposed, so every option in
				// AllOptions reports to OnSelectionChanged.
				option.SelectionChanged += OnSelectionChanged;
            }
            AllOptions = new ObservableCollection<MultiSelectRelationValueViewModel>(options);
            IsEnabled = true;
        }

        public WeakEvent ValueChanged { get; set; }

        public ObservableCollection<MultiSelectRelationValueViewModel> AllOptions { get; }

        public ObservableCollection<MultiSelectRelationValueViewModel> CurrentSelectedOptions { get; }

        public string Label
        {
            // Until a label is set, or whenever the derived class returns an empty label, the
            // translated no-selection text is shown.
            get { return !label.IsNullOrEmpty() ? label : Language.GetLang("LANG_NO_SELECTION"); }

            private set 
			{
				label = value;
				Notify();
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }

            set
            {
                isEnabled = value;
                Notify();
            }
        }

		private void OnSelectionChanged(MultiSelectRelationValueViewModel relationValueViewModel)
		{
			if (relationValueViewModel.IsSelected)
			{
				// Options are appended in the order they are selected, so filter values and labels
				// follow selection order rather than AllOptions order.
				CurrentSelectedOptions.Add(relationValueViewModel);
			}
			else
			{
				CurrentSelectedOptions.Remove(relationValueViewModel);
			}
			Label = GetSelectedLabelValues();
			ValueChanged.Fire();
		}

		public abstract string GetSelectedFilterValues();
		public abstract string GetSelectedLabelValues();
		public abstract void SetSelectedValue(object value);
	}
}
