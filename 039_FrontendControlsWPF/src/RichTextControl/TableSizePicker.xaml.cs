/*
 * Backs a grid picker for choosing a table size. The code-behind fills an 8-by-10 grid with thin
 * rectangles and, while the mouse moves, highlights in blue the block from the top-left cell to
 * the cell under the pointer, showing its size as columns x rows. A left click executes the bound
 * Command with an InsertTableCommandParameter built from the clicked cell. Pointer positions map
 * to cells by integer division by 20.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace Frontend.Controls.WPF.RichTextControl
{
    public partial class TableSizePicker : UserControl
    {
        /// <summary>
        /// Every reset passes RowsCount - 1 and ColumnsCount - 1, which covers all cells.
        /// </summary>
        private const int RowsCount = 8;
        private const int ColumnsCount = 10;

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof (ICommand), typeof (TableSizePicker), null);

        public TableSizePicker()
        {
            InitializeComponent();
            // In design mode no cells are added.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                PopulateGridWithCells();
            }
        }

        [Bindable(true)]
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        private void PopulateGridWithCells()
        {
            for (var i = 0; i < RowsCount; i++)
            {
                for (var j = 0; j < ColumnsCount; j++)
                {
                    var rect = new Rectangle
                               {
                                   VerticalAlignment = VerticalAlignment.Stretch,
                                   HorizontalAlignment = HorizontalAlignment.Stretch,
                                   Stroke = new SolidColorBrush(Colors.Black),
                                   Fill = new SolidColorBrush(Colors.White),
                                   Margin = new Thickness(0.1),
                                   StrokeThickness = 0.1
                               };
                    Grid.SetRow(rect, i);
                    Grid.SetColumn(rect, j);
                    grid.Children.Add(rect);
                }
            }
        }

        /// <summary>
        /// Recolors each cell whose row and column both lie within the given last indices, that is,
        /// the block from the top-left cell. Black restores the resting look with a thin stroke;
        /// any other color marks the cell with a thicker stroke. Every grid child is cast to
        /// Rectangle, so only rectangles may be added to the grid.
        /// </summary>
        private void ColorAllEffectedRectangles(int lastRow, int lastCol, Color color)
        {
            for (var i = 0; i < grid.Children.Count; i++)
            {
                var currentRect = (Rectangle)grid.Children[i];
                if (Grid.GetColumn(currentRect) > lastCol || Grid.GetRow(currentRect) > lastRow)
                {
                    continue;
                }

                currentRect.Stroke = new SolidColorBrush(color);

                if (color == Colors.Black)
                {
                    currentRect.Margin = new Thickness(0.2);
                    currentRect.StrokeThickness = 0.1;
                }
                else
                {
                    currentRect.Margin = new Thickness(0.1);
                    currentRect.StrokeThickness = 0.5;
                }
            }
        }

        private void GridMouseMove(object sender, MouseEventArgs e)
        {
            var position = e.GetPosition(grid);
            // Example: a pointer at (45, 30) gives row 1 and column 2, so the cells up to that one
            // turn blue and the text reads 3 x 2.
            var row = (int)position.Y / 20;
            var column = (int)position.X / 20;
            foreach (var child in grid.Children)
            {
                var rect = (Rectangle)child;
                // Only the cell under the pointer triggers a repaint. A position outside the cells
                // matches nothing, and the last highlight stays.
                if (Grid.GetRow(rect) != row || Grid.GetColumn(rect) != column)
                {
                    continue;
                }

                var rowIndex = Grid.GetRow(rect);
                var columnIndex = Grid.GetColumn(rect);
                // Everything is reset to black before highlighting, or cells from an earlier,
                // larger hover would stay blue.
                ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
                ColorAllEffectedRectangles(rowIndex, columnIndex, Colors.Blue);
                textBlock.Text = $"{columnIndex + 1} x {rowIndex + 1}";
            }
        }

        private void GridMouseLeave(object sender, MouseEventArgs e)
        {
            ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
            textBlock.Text = string.Empty;
        }

        private void GridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without a bound command, a click does nothing and the highlight stays.
            if (Command == null)
            {
                return;
            }
            ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
            var position = e.GetPosition(grid);
            var row = (int) position.Y / 20;
            var column = (int) position.X / 20;
            // The 1-based row count is passed first and the column count second. A click at (45,
            // 30) passes 2 and 3.
            Command.Execute(new InsertTableCommandParameter(row + 1, column + 1));
        }
    }
}
