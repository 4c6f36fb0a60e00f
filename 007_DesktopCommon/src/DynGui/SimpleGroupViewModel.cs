using System.Windows;
using System.Windows.Controls;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// Draws the elements of a group one per row: the element label in a column shared by the
    /// group's rows, the element's fields beside it (across both columns when it has no label).
    /// </summary>
    public class SimpleGroupViewModel : AbstractGroupViewModel
    {
        private readonly bool multiEditMode;

        public SimpleGroupViewModel(IElementsGroup definition, bool multiEditMode) : base(definition)
        {
            this.multiEditMode = multiEditMode;
        }

        protected override void DrawContent(Panel panel)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "ElementLabelWidth" });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var row = 0;
            foreach (var element in Definition.GroupElements)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var elementViewModel = new ElementViewModel(element);

                var fieldPanel = new DockPanel();
                Grid.SetRow(fieldPanel, row);
                if (string.IsNullOrEmpty(element.Label))
                {
                    Grid.SetColumnSpan(fieldPanel, 2);
                }
                else
                {
                    var label = new TextBlock { Text = element.Label };
                    label.SetResourceReference(FrameworkElement.StyleProperty, "ElementLabel");
                    Grid.SetRow(label, row);
                    grid.Children.Add(label);
                    elementViewModel.RowElements.Add(label);
                    Grid.SetColumn(fieldPanel, 1);
                }

                grid.Children.Add(fieldPanel);
                elementViewModel.RowElements.Add(fieldPanel);
                elementViewModel.Draw(fieldPanel);

                // The records of a multi-edit differ: the elements start empty.
                if (multiEditMode)
                {
                    elementViewModel.MultiEditChanged(true);
                }

                Elements.Add(elementViewModel);
                row++;
            }

            panel.Children.Add(grid);
        }
    }
}
