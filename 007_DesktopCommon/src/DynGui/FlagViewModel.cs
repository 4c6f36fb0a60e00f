using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// Draws one flag: its groups in columns (by column position, each column in row order),
    /// framed groups in a group box titled with the group label.
    /// </summary>
    public class FlagViewModel : AbstractFlagViewModel
    {
        public FlagViewModel(IFlagDefinition definition, bool multiEditMode) : base(multiEditMode)
        {
            Definition = definition;
        }

        public IFlagDefinition Definition { get; }

        public void Draw(ContentControl container)
        {
            // Tab stays inside the flag, wrapping from the last field back to the first.
            KeyboardNavigation.SetTabNavigation(container, KeyboardNavigationMode.Cycle);

            var grid = new FlagColumnGrid();
            container.Content = grid;

            var columns = Definition.Groups.GroupBy(g => g.ColumnPosition).OrderBy(c => c.Key).ToList();
            for (var column = 0; column < columns.Count; column++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                var row = 0;
                foreach (var group in columns[column].OrderBy(g => g.RowPosition))
                {
                    if (grid.RowDefinitions.Count <= row)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    }

                    var groupPanel = new StackPanel { Orientation = Orientation.Vertical };
                    groupPanel.SetResourceReference(FrameworkElement.StyleProperty, "GroupGrid");
                    FrameworkElement groupElement = groupPanel;
                    if (group.IsFramed)
                    {
                        groupElement = new GroupBox
                        {
                            Header = group.Label,
                            Content = groupPanel,
                            HorizontalContentAlignment = HorizontalAlignment.Stretch
                        };
                    }

                    // The element labels of a group line up.
                    Grid.SetIsSharedSizeScope(groupElement, true);
                    Grid.SetColumn(groupElement, column);
                    Grid.SetRow(groupElement, row++);
                    grid.Children.Add(groupElement);

                    var groupModel = new SimpleGroupViewModel(group, MultiEditMode);
                    groupModel.Draw(groupPanel);
                    Groups.Add(groupModel);
                }
            }
        }
    }
}
