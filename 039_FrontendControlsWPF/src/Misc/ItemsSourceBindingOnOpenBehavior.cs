using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Frontend.Infrastructure.Initialization;

namespace Frontend.Controls.WPF.Misc
{
    /// <summary>
    /// Behavior class that allows Items in an ItemsControl only to be bound once its DropDown has been opened.
    /// The challenge with database-driven themes is that its impossible to predict exactly what themes will be created
    /// for a given instance of the application. Although certain values seem to be hard-coded at first
    /// (e.g. a list of carriers, list of protocols), all these values are stored in the database, which is not populated
    /// until later on. Thus, it's impossible to wire-up themes to a MainView or other pre-initialized view context,
    /// as there is nowhere to get those hard-coded database values -- they simply don't exist yet.
    /// Solution: Use behavior attachments at the ComboBox level, which can initialize its context when the drop down is once clicked.
    /// </summary>
    public static class ItemsSourceBindingOnOpenBehavior
    {
        /// <summary>
        /// Setting this property only hooks the drop-down; the collection is not assigned to
        /// ItemsSource until the list is opened.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.RegisterAttached("Source", typeof(ObservableCollection<object>), typeof(ItemsSourceBindingOnOpenBehavior), new UIPropertyMetadata(null, OnSourceChanged));

        public static ObservableCollection<object> GetSource(DependencyObject obj)
        {
            return (ObservableCollection<object>)obj.GetValue(SourceProperty);
        }

        public static void SetSource(DependencyObject obj, ObservableCollection<object> value)
        {
            obj.SetValue(SourceProperty, value);
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetSource(d);
        }

        private static void SetSource(DependencyObject d)
        {
            // Only a ComboBox is handled; on any other element setting the property has no effect.
            if (d is ComboBox cbo)
            {
                // Every change of the property adds another handler, so after several changes each
                // opening runs all of them, each reassigning ItemsSource.
                cbo.DropDownOpened += (s, a) =>
                {
                    // The view model is initialized at most once, on the first opening, before the
                    // items are bound, so the database-backed values exist by the time the list
                    // shows.
                    if (cbo.DataContext is INeedExternalInitialization viewModel)
                    {
                        if (!viewModel.IsInitialized)
                        {
                            viewModel.Initialize();
                        }
                    }
                    // Reads the property at opening time, so the latest assigned collection is the
                    // one bound.
                    cbo.ItemsSource = GetSource(cbo);
                };
            }
        }
    }
}
