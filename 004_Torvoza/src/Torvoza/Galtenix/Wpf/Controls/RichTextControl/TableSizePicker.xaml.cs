/*
 * Shows a clickable grid of RowsCount by ColumnsCount rectangles for picking a table size, then
 * runs Command with the chosen size. The constructor fills the XAML grid with one rectangle per
 * cell. Moving the mouse maps the pointer to a cell, resets every cell to the plain black style,
 * highlights the block from the top-left corner to that cell in blue, and shows its size in
 * textBlock. Leaving the grid clears both, and a left click resets the highlight and executes
 * Command with one-based row and column counts.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.Windows.Documents.RichTextBoxCommands;


namespace Torvoza.Galtenix.Wpf.Controls.RichTextControl
{
    public partial class TableSizePicker : UserControl
    {
        private const int RowsCount = 8;
        private const int ColumnsCount = 10;

        public TableSizePicker()
        {
            this.InitializeComponent();

            // The cells are created only at run time, so the designer shows the grid without them.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.PopulateGridWithCells();
            }
        }

        [Bindable(true)]
        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }
            set
            {
                this.SetValue(CommandProperty, value);
            }
        }


        /// <summary>
        /// Registered with null metadata, so Command defaults to null and clicks do nothing until
        /// it is bound or set.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(TableSizePicker), null);

        private void PopulateGridWithCells()
        {
            for (int r = 0; r < RowsCount; r++)
            {
                for (int c = 0; c < ColumnsCount; c++)
                {
                    Rectangle rectangle = new Rectangle();
                    rectangle.VerticalAlignment = VerticalAlignment.Stretch;
                    rectangle.HorizontalAlignment = HorizontalAlignment.Stretch;
                    rectangle.Stroke = new SolidColorBrush(Colors.Black);
                    rectangle.Fill = new SolidColorBrush(Colors.White);
                    rectangle.Margin = new Thickness(.1);
                    rectangle.StrokeThickness = .1;
                    Grid.SetRow(rectangle, r);
                    Grid.SetColumn(rectangle, c);
                    this.grid.Children.Add(rectangle);
                }
            }
        }

        /// <summary>
        /// Sets color on every rectangle from row 0, column 0 through lastRow, lastCol; passing the
        /// last indices covers the whole grid. Black restores the resting style, and any other
        /// colour gets the thicker highlight stroke. Every child of grid must be a Rectangle or the
        /// cast throws.
        /// </summary>
        private void ColorAllEffectedRectangles(int lastRow, int lastCol, Color color)
        {
            for (int r = 0; r < this.grid.Children.Count; r++)
            {
                Rectangle rectangle = (Rectangle)this.grid.Children[r];
                if (Grid.GetColumn(rectangle) <= lastCol && Grid.GetRow(rectangle) <= lastRow)
                {
                    rectangle.Stroke = new SolidColorBrush(color);
                    if (color == Colors.Black)
                    {
                        rectangle.Margin = new Thickness(.2);
                        rectangle.StrokeThickness = .1;

                    }
                    else
                    {
                        rectangle.Margin = new Thickness(.1);
                        rectangle.StrokeThickness = .5;
                    }
                }
            }
        }

        private void GridMouseMove(object sender, MouseEventArgs e)
        {
            Point location = e.GetPosition(this.grid);
            // Each cell is taken as 20 units square, so a point at (45, 25) falls in row 1, column
            // 2 and the text reads "3 x 2", columns first.
            int gridLine = (int)location.Y / 20;
            int gridColumn = (int)location.X / 20;
            foreach (Rectangle child in this.grid.Children)
            {
                if (Grid.GetRow(child) == gridLine && Grid.GetColumn(child) == gridColumn)
                {
                    int currentRow = Grid.GetRow(child);
                    int currentCol = Grid.GetColumn(child);
                    // Resetting the whole grid first removes the blue stroke from cells that an
                    // earlier, larger hover highlighted.
                    this.ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
                    this.ColorAllEffectedRectangles(currentRow, currentCol, Colors.Blue);
                    this.textBlock.Text = string.Format("{0} x {1}", currentCol + 1, currentRow + 1);
                }
            }
        }

        private void GridMouseLeave(object sender, MouseEventArgs e)
        {
            this.ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
            this.textBlock.Text = string.Empty;
        }

        private void GridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Command != null)
            {
                this.ColorAllEffectedRectangles(RowsCount - 1, ColumnsCount - 1, Colors.Black);
                Point location = e.GetPosition(this.grid);
                // Uses the same mapping as GridMouseMove; a click in row 1, column 2 passes 2 then
                // 3 to the parameter.
                int gridLine = (int)location.Y / 20;
                int gridColumn = (int)location.X / 20;
                this.Command.Execute(new InsertTableCommandParameter(gridLine + 1, gridColumn + 1));
            }
        }
    }
}
