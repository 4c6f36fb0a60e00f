/*
 * Builds a two-column grid. The label presenter sits in the first column, which takes its
 * automatic width, and every other child is moved into the second column. OnVisualChildrenChanged
 * does the placing, so children can be added in any way and still land beside the label. Label
 * changes are copied straight into the presenter.
 */
using System.Windows;
using System.Windows.Controls;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// A field with its label docked on the left: the label in the first (automatic width)
    /// column, the field's control(s) in the second, which takes the remaining width.
    /// </summary>
    public class DockedLabeledControl : Grid
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(object), typeof(DockedLabeledControl), new PropertyMetadata(null, OnLabelChanged));

        /// <summary>
        /// Stays in column 0, which is the default, and keeps a right margin to separate it from
        /// the field.
        /// </summary>
        private readonly ContentPresenter labelPresenter = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };

        public DockedLabeledControl()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The presenter is added here. The override recognizes it by reference and leaves it
            // in column 0.
            Children.Add(labelPresenter);
        }

        public object Label
        {
            get { return GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Every other added element is put in column 1, including several fields that overlap
            // there. Removals need no handling.
            if (visualAdded is UIElement field && !ReferenceEquals(field, labelPresenter))
            {
                SetColumn(field, 1);
            }
        }

        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DockedLabeledControl)d).labelPresenter.Content = e.NewValue;
        }
    }
}
