using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public partial class RelationValueSelectionView : UserControl, IValueSelector, IView
    {
        public RelationValueSelectionView()
        {
            InitializeComponent();
            ValueChanged = new WeakEvent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Casts on every access, so the DataContext must implement
        /// IRelationValueSelectionViewModel before any member here is used.
        /// </summary>
        public IRelationValueSelectionViewModel ViewModel => (IRelationValueSelectionViewModel)DataContext;

        public WeakEvent ValueChanged
        {
            get;
            set;
        }

        /// <summary>
        /// The filter value is the view model's id string, for example "3,7".
        /// </summary>
        public object Value => ViewModel.SelectedValue;

        public void SetValue(object value)
        {
            ViewModel.SetSelectedValue(value);
        }

        public void SetReadOnly(bool isReadOnly)
        {
            return;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Forwards the view model's change event to this view's ValueChanged. A handler is
            // added on every change to a non-null DataContext and none is ever removed, and ViewModel is read
            // from the new DataContext.
            if (ViewModel != null) ViewModel.ValueChanged += () => { ValueChanged?.Fire(); };
        }
    }
}
