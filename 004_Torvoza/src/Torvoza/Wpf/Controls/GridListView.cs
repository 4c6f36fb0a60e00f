/*
 * Displays a list as a GridView whose columns are built from a collection of column definitions,
 * each supplying label, help text, width, position, an included flag, a data format and the
 * property path or method used to read a cell. Replacing the definitions rebuilds the columns.
 * Clicking a header sorts the default collection view through a comparer and marks the header with
 * a triangle adorner, and double-clicking a row runs a bound command with that row's item. A
 * context menu, built anew on each opening, offers the bound entries plus a column editor and an
 * export of the visible columns. Positions are read back from the on-screen order before editing
 * and when the owning window closes, after which the definitions are handed to a saver.
 */
namespace Torvoza.Wpf.Controls
{
    #region Using Statements
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    using MessageBox = Torvoza.Galtenix.MessageBox;

    using Torvoza.Galtenix;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Library;

    using Torvoza.MVVM;
    using DelegateCommand = Frontend.Infrastructure.Commands.DelegateCommand;
    using Torvoza.Wpf.Converters;
    using Torvoza.Wpf;

    #endregion

    public class GridListView : ListView
    {
        #region Static fields and constants
        #region Property, Collection definitions
        /// <summary>
        /// Replacing the whole collection calls ColumnDefinitionsChanged, which clears and rebuilds
        /// the GridView columns; changes to single definitions inside the collection do not go
        /// through this callback.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionsProperty = DependencyProperty.Register("ColumnDefinitions", typeof(GridListViewColumnDefinitionCollection), typeof(GridListView), new UIPropertyMetadata(null, ColumnDefinitionsChanged));

        /// <summary>
        /// Executed by EditColumns only when the editor added columns, with the list of newly shown
        /// definitions as parameter; removing or moving columns does not call it.
        /// </summary>
        public static readonly DependencyProperty RebuildItemsCommandProperty = DependencyProperty.Register("RebuildItemsCommand", typeof(ICommand), typeof(GridListView), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Receives the column definitions in WindowClosed after positions were refreshed; when
        /// null, nothing is saved.
        /// </summary>
        public static readonly DependencyProperty GridListViewSaverProperty = DependencyProperty.Register("GridListViewSaver", typeof(IGridListViewSaver), typeof(GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Applied as the initial sort once the control has loaded, but only while no sort has been
        /// made yet.
        /// </summary>
        public static readonly DependencyProperty CurrentSortColumnProperty = DependencyProperty.Register("CurrentSortColumn", typeof(GridListColumnDefinition), typeof(GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Optional menu entries placed above the built-in column editor and export entries; an
        /// item flagged as separator becomes a menu separator.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemsProperty = DependencyProperty.Register("ContextMenuItems", typeof(IEnumerable<ContextMenuItemViewModel>), typeof(GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Title given to the export; the context menu passes it as command parameter, and
        /// ExportToExcel also falls back to it when called without one.
        /// </summary>
        public static readonly DependencyProperty ExcelExportHeaderProperty = DependencyProperty.Register("ExcelExportHeader", typeof(string), typeof(GridListView), new UIPropertyMetadata(null));
        #endregion
        #endregion

        #region Instance fields and auto properties
        /// <summary>
        /// Holds at most one entry, the active sort, because SortColumn clears it before adding.
        /// The element type is the nested SortDescription struct below, which hides the type of the
        /// same name from System.ComponentModel inside this class.
        /// </summary>
        private readonly List<SortDescription> currentSorts = new List<SortDescription>();
        #endregion

        #region Constructors and Destructors
        public GridListView()
        {
            // The view starts with no columns; BuildColumns fills it when ColumnDefinitions is
            // set. AllowsColumnReorder lets the user drag columns, an order that only
            // UpdatePositions later writes back into the definitions.
            GridView gridView = new GridView();
            gridView.AllowsColumnReorder = true;
            // create a empty grid view
            this.View = gridView;

            // Stretching the item content lets cell elements such as the editable TextBox span the
            // whole column width.
            Style style = new Style(typeof(ListViewItem));
            style.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            this.ItemContainerStyle = style;

            // command for editing the column properties at runtime
            this.EditColumnsCommand = new DelegateCommand(EditColumns);
            // Both commands call the public methods directly, so the editor and the export can
            // also be started from code without the menu.
            this.Export2ExcelCommand = new DelegateCommand(ExportToExcel);

            // events (sorting, double click, ..)
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(SortColumn));
            // Header clicks arrive through the bubbling Click event above, since a
            // GridViewColumnHeader is a button; double-clicks go to OnDoubleClick, which works out
            // itself whether a row was hit.
            this.MouseDoubleClick += OnDoubleClick;

            // Loaded can be raised more than once, so GridListViewLoaded is written to tolerate
            // repeats.
            this.Loaded += this.GridListViewLoaded;

            this.ContextMenuOpening += this.CreateContextMenu;
            // An empty menu is assigned here; the visible entries are created by CreateContextMenu
            // each time a menu opens.
            ContextMenu = new ContextMenu();
        }
        #endregion

        #region Public Properties
        [Bindable(true)]
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get { return (IEnumerable<ContextMenuItemViewModel>)GetValue(ContextMenuItemsProperty); }
            set { SetValue(ContextMenuItemsProperty, value); }
        }

        [Bindable(true)]
        public GridListViewColumnDefinitionCollection ColumnDefinitions
        {
            get
            {
                // this is a collection of the columns definitions which is fully dynamic
                return (GridListViewColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty);
            }
            set
            {
                SetValue(ColumnDefinitionsProperty, value);
            }
        }

        [Bindable(true)]
        public ICommand RebuildItemsCommand
        {
            get { return (ICommand)GetValue(RebuildItemsCommandProperty); }
            set { SetValue(RebuildItemsCommandProperty, value); }
        }

        [Bindable(true)]
        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        [Bindable(true)]
        public IGridListViewSaver GridListViewSaver
        {
            get { return (IGridListViewSaver)GetValue(GridListViewSaverProperty); }
            set { SetValue(GridListViewSaverProperty, value); }
        }

        [Bindable(true)]
        public GridListColumnDefinition CurrentSortColumn
        {
            get { return (GridListColumnDefinition)GetValue(CurrentSortColumnProperty); }
            set { SetValue(CurrentSortColumnProperty, value); }
        }

        [Bindable(true)]
        public string ExcelExportHeader
        {
            get { return (string)GetValue(ExcelExportHeaderProperty); }
            set { SetValue(ExcelExportHeaderProperty, value); }
        }

        /// <summary>
        /// Created in the constructor and attached to the menu entry built in CreateContextMenu.
        /// </summary>
        public ICommand EditColumnsCommand { get; private set; }

        public ICommand Export2ExcelCommand { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Opens the column editor as a modal dialog over the live definitions, then brings the
        /// GridView in line with them: columns are inserted, removed or moved according to
        /// IsIncluded and CurrentPosition. The sender argument is not used.
        /// </summary>
        public void EditColumns(object sender)
        {
            // first update the saved order of the columns for modification (because the user can change the column order without notifying us)
            UpdatePositions();

            // get ColumnEditor window
            GridListViewColumnEditor editor = new GridListViewColumnEditor();

            // set the ColumnEditorViewModel into the ColumnEditor window
            GridListViewColumnEditorViewModel colEditorViewModel = new GridListViewColumnEditorViewModel(ColumnDefinitions);

            GridView gridView = (GridView)View;

            // remember if we removed or inserted an element - we need to rebuild all items after opening the window
            if (WpfUtil.ShowModalDialog(editor, colEditorViewModel))
            {
                // Only insertions set this flag, so RebuildItemsCommand does not run for removals
                // or moves.
                var hasChangedColumns = false;
                // Positions are 1-based, so a definition with CurrentPosition 2 is inserted at
                // index 1; the index is capped at the column count, so with three shown columns a
                // position of 7 appends at index 3. Definitions are visited in collection order,
                // so a later insertion can shift columns placed earlier.
                var visibleCols = new List<IGridListViewColumnDefinition>();

                // we need to do some actions on a specific column def, therefore we iterate all of them
                foreach (IGridListViewColumnDefinition def in ColumnDefinitions)
                {
                    // now get the gridview column which corresponds to the definition
                    var col = gridView.Columns.FirstOrDefault(c => ((GridListColumn)c).ColumnDefinition == def);

                    // visible columns means all that are not null
                    if (col == null && def.IsIncluded)
                    {
                        // those which were added by the editor need to be inserted
                        gridView.Columns.Insert(Math.Min(def.CurrentPosition - 1, gridView.Columns.Count), new GridListColumn(def));

                        // we have to remember all newly visible columns
                        visibleCols.Add(def);

                        // mark that we changed something, we need to reset the NewItemsSource for the new columns!
                        hasChangedColumns = true;
                    }
                    else if (col != null && !def.IsIncluded)
                    {
                        // those which were removed by the editor, need to be removed from the view
                        gridView.Columns.Remove(col);
                    }
                    else if (col != null)
                    {
                        // For a column already shown, its index is compared with the wanted
                        // 1-based position. The target index is capped at the last index, so with
                        // four columns a CurrentPosition of 9 moves the column to index 3; a
                        // CurrentPosition of 0 or less gives a negative target and the column
                        // stays where it is.
                        int currentPos = gridView.Columns.IndexOf(col);
                        int newPos = Math.Min(def.CurrentPosition - 1, gridView.Columns.Count - 1);

                        // get current column position and compare it with previous position of column definition
                        if (currentPos + 1 != def.CurrentPosition && newPos >= 0)
                        {
                            // posiition has changed,  move
                            gridView.Columns.Move(currentPos, newPos);
                        }
                    }
                }

                // also refresh the binding (can be that it changed, does not matter
                if (hasChangedColumns && this.RebuildItemsCommand != null)
                {
                    // The parameter holds the definitions that became visible, in the order they
                    // were inserted.
                    this.RebuildItemsCommand.Execute(visibleCols);
                }
            }
            else
            {
                // reset the included flag of all columns to the columns that are shown
                foreach (IGridListViewColumnDefinition def in ColumnDefinitions)
                {
                    // now get the gridview column which corresponds to the definition
                    var col = gridView.Columns.FirstOrDefault(c => ((GridListColumn)c).ColumnDefinition == def);
                    // On cancel, IsIncluded is restored from whether a column for the definition
                    // is currently shown, so a definition toggled in the editor returns to its
                    // displayed state.
                    def.IsIncluded = !(col == null);
                }
            }
        }

        /// <summary>
        /// Collects every item of ItemsSource and, for each included definition in CurrentPosition
        /// order, the cell value read by GetData, then hands headers, values, title and one format
        /// code per column to ExcelWrapperBase. ItemsSource must be set, since Cast is applied to
        /// it directly.
        /// </summary>
        public void ExportToExcel(object param)
        {
            string header = this.ExcelExportHeader;

            // A non-null parameter must be a string and replaces ExcelExportHeader as title.
            if (param != null)
            {
                header = (string)param;
            }

            // cast the items
            IList<object> objects = this.ItemsSource.Cast<object>().ToList();

            // get all visible columns
            var visCols = ColumnDefinitions.Where(d => d.IsIncluded).OrderBy(d => d.CurrentPosition).ToArray();

            // iterate all objects
            object[,] values = new object[objects.Count, visCols.Length];
            // The arrays are row by column: with 3 items and 2 visible columns, values is 3 by 2,
            // headers is a single row of 2 labels and formats has 2 entries.
            string[,] headers = new string[1, visCols.Count()];
            string[] formats = new string[visCols.Count()];

            var columnIdx = 0;
            foreach (var colDef in visCols)
            {
                headers[0, columnIdx] = colDef.Label;

                // Each data format maps to a fixed code string passed to ExcelWrapperBase; both
                // color formats share one code, and a format not listed here stops the export with
                // ArgumentOutOfRangeException before any value is read.
                switch (colDef.DataFormat)
                {
                    case ListViewColumnDataFormat.Text:
                        formats[columnIdx] = "C";
                        break;
                    case ListViewColumnDataFormat.Integer:
                        formats[columnIdx] = "I";
                        break;
                    case ListViewColumnDataFormat.Numeric:
                        formats[columnIdx] = "N";
                        break;
                    case ListViewColumnDataFormat.Boolean:
                        formats[columnIdx] = "L";
                        break;
                    case ListViewColumnDataFormat.Date:
                        formats[columnIdx] = "D";
                        break;
                    case ListViewColumnDataFormat.DateTime:
                        formats[columnIdx] = "DT";
                        break;
                    case ListViewColumnDataFormat.Color:
                        formats[columnIdx] = "Color";
                        break;
                    case ListViewColumnDataFormat.EditableColor:
                        formats[columnIdx] = "Color";
                        break;
                    case ListViewColumnDataFormat.EditableText:
                        formats[columnIdx] = "c";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                columnIdx++;
            }

            // index counts rows and i counts columns, so each value lands at the row of its item
            // and at the column of its definition's rank in visCols.
            int index = 0;
            foreach (var obj in objects)
            {
                int i = 0;
                foreach (var def in visCols)
                {
                    values[index, i++] = GetData(obj, def);
                }

                index++;
            }

            // export the data to excel window
            ExcelWrapperBase.ExportToExcel(headers, values, header, formats);
        }

        /// <summary>
        /// Reads one cell value the same way CreateBinding binds it in the cell templates. With a
        /// MethodName, the object found at ObjectPath (or the item itself when ObjectPath is null)
        /// has that method called with BindingPath as its argument, and a null target gives a null
        /// cell. Without a MethodName, BindingPath is read as a possibly nested property path on
        /// the item.
        /// </summary>
        internal static object GetData(object obj, IGridListViewColumnDefinition colDef)
        {
            if (!String.IsNullOrEmpty(colDef.MethodName))
            {
                // possibly nested method
                var methodInvoker = colDef.ObjectPath == null ? obj : Utils.GetPropertyValueByPath(obj, colDef.ObjectPath);

                if (methodInvoker == null)
                {
                    return null;
                }

                return Utils.InvokeMethod<object>(methodInvoker, colDef.MethodName, colDef.BindingPath);
            }

            // possibly nested bindings
            return Utils.GetPropertyValueByPath(obj, colDef.BindingPath);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs whenever ColumnDefinitions is replaced; e.NewValue goes to BuildColumns, which
        /// enumerates it and so needs a non-null collection.
        /// </summary>
        private static void ColumnDefinitionsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GridListView gridListView = sender as GridListView;
            gridListView.BuildColumns((GridListViewColumnDefinitionCollection)e.NewValue);
        }

        private static void AddSortGlyph(GridViewColumnHeader columnHeader, ListSortDirection direction)
        {
            // The adorner layer is null when no adorner decorator lies above the header; then no
            // glyph is drawn, while the sort itself is still applied.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(columnHeader);
            if (layer != null)
            {
                layer.Add(new SortGlyphAdorner(columnHeader, direction));
            }
        }

        private static void RemoveSortGlyph(GridViewColumnHeader columnHeader)
        {
            if (columnHeader == null)
            {
                return;
            }
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(columnHeader);
            if (adornerLayer == null)
            {
                return;
            }
            // Only SortGlyphAdorner instances are removed, so other adorners on the header stay;
            // each early return above simply means there is nothing to remove.
            Adorner[] adorners = adornerLayer.GetAdorners(columnHeader);
            if (adorners == null)
            {
                return;
            }
            foreach (SortGlyphAdorner adorner in adorners.OfType<SortGlyphAdorner>())
            {
                adornerLayer.Remove(adorner);
            }
        }

        /// <summary>
        /// Applies a sort by definition instead of by header click; a definition with no shown
        /// column is ignored. It goes through the same SortColumn as a click, so the direction
        /// follows the toggle rule there.
        /// </summary>
        private void SetSort(IGridListViewColumnDefinition columnDefinition)
        {
            // iterate the runtime columns
            var gridView = (GridView)View;

            // get the column that equals the column definition
            var foundCol = gridView.Columns.FirstOrDefault(c => ((GridListColumn)c).ColumnDefinition == columnDefinition);

            if (foundCol != null)
            {
                // sort the column
                this.SortColumn((GridViewColumnHeader)foundCol.Header, (GridListColumn)foundCol, columnDefinition);
            }
        }

        /// <summary>
        /// Builds a new menu on the element the right-click reached (e.Source) on every opening, so
        /// changes to ContextMenuItems show the next time. Order: the bound entries, a separator if
        /// there were any, then the column editor and export entries, which are always added.
        /// </summary>
        private void CreateContextMenu(object sender, ContextMenuEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            element.ContextMenu = new ContextMenu();

            // insert the predefined context menu items
            if (this.ContextMenuItems != null && this.ContextMenuItems.Any())
            {
                foreach (var item in this.ContextMenuItems)
                {
                    if (item.IsSeparator)
                    {
                        element.ContextMenu.Items.Add(new Separator());
                    }
                    else
                    {
                        // Command, header, font weight, parameter and checked state are copied as
                        // values when the menu opens, so later changes to the view model do not
                        // reach an open menu item.
                        element.ContextMenu.Items.Add(
                            new MenuItem { Command = item.Command, Header = item.Header, FontWeight = item.FontWeight, CommandParameter = item.Parameter, IsChecked = item.IsChecked }
                            );
                    }
                }

                // add separator
                element.ContextMenu.Items.Add(new Separator());
            }

            // The header text is looked up from the language resources by key.
            element.ContextMenu.Items.Add(
                            new MenuItem()
                            {
                                Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT_COLUMN_SETTINGS"),
                                Command = this.EditColumnsCommand
                            }
                          );

            // The export entry passes ExcelExportHeader as parameter; when that is null,
            // ExportToExcel falls back to the same property.
            element.ContextMenu.Items.Add(
                new MenuItem
                {
                    Header = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXPORT_TO_EXCEL"),

                    Command = Export2ExcelCommand,

                    // we export the whole grid
                    CommandParameter = ExcelExportHeader
                });
        }

        /// <summary>
        /// Hooks the owning window's Closed event so the column layout is saved when the window
        /// goes away. Removing the handler before adding it keeps a single subscription when Loaded
        /// runs again.
        /// </summary>
        private void GridListViewLoaded(object sender, RoutedEventArgs e)
        {
            var wnd = this.GetParent(typeof(Window)) as Window;

            if (wnd != null)
            {
                // need to save the columns...
                wnd.Closed -= this.WindowClosed;
                wnd.Closed += this.WindowClosed;
            }

            // The count check makes the initial sort happen once: sorting the same column again
            // toggles the direction, so a second Loaded would otherwise flip an ascending start to
            // descending.
            if (CurrentSortColumn != null && currentSorts.Count == 0)
            {
                SetSort(CurrentSortColumn);
            }
        }

        /// <summary>
        /// Positions are refreshed first because dragging columns changes only the GridView order,
        /// not the definitions' CurrentPosition.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            // update the column positions
            this.UpdatePositions();

            var saver = this.GridListViewSaver;

            if (saver != null)
            {
                // call callback to save the column positions
                saver.Save(ColumnDefinitions);
            }
        }

        /// <summary>
        /// Clears the GridView and adds one GridListColumn for each included definition in
        /// ascending CurrentPosition; excluded definitions get no column. Definitions with equal
        /// positions keep their collection order, as OrderBy is stable.
        /// </summary>
        private void BuildColumns(IEnumerable<IGridListViewColumnDefinition> columns)
        {
            // first remove the existing columns
            GridView gridView = (GridView)View;
            gridView.Columns.Clear();

            // iterate all columns from the column definition
            foreach (var col in columns.Where(c => c.IsIncluded).OrderBy(c => c.CurrentPosition))
            {
                // create new content binding
                GridListColumn gridViewCol = new GridListColumn(col);
                gridView.Columns.Add(gridViewCol);
            }
        }

        /// <summary>
        /// Writes the displayed order back as 1-based positions: if the user dragged columns A, B,
        /// C into C, A, B, then C gets 1, A gets 2 and B gets 3. Definitions without a shown column
        /// keep their previous CurrentPosition.
        /// </summary>
        private void UpdatePositions()
        {
            // set the current position of the columns...
            GridView gridView = (GridView)View;

            int pos = 1;
            foreach (var gvCol in gridView.Columns)
            {
                var col = ((GridListColumn)gvCol).ColumnDefinition;
                col.CurrentPosition = pos++;
            }
        }

        /// <summary>
        /// Runs the double-click command with the data item of the row under the mouse, and does
        /// nothing when no command is bound or CanExecute refuses the item.
        /// </summary>
        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DoubleClickCommand == null)
            {
                return;
            }

            GridListView grid = sender as GridListView;
            if (grid == null)
            {
                return;
            }

            // The hit element usually lies deep inside a cell template, so the visual tree is
            // walked upward until a ListViewItem is found; a double-click on a header or on empty
            // space ends with d null and nothing happens.
            HitTestResult result = VisualTreeHelper.HitTest(grid, e.GetPosition(grid));
            DependencyObject d = result.VisualHit;
            for (; d != null; d = VisualTreeHelper.GetParent(d))
            {
                if (d is ListViewItem)
                {
                    break;
                }
            }

            if (d == null)
            {
                return;
            }
            // ItemFromContainer maps the row container back to its data item, which becomes the
            // command parameter.
            var item = grid.ItemContainerGenerator.ItemFromContainer(d);

            if (!this.DoubleClickCommand.CanExecute(item))
            {
                return;
            }

            this.DoubleClickCommand.Execute(item);
        }

        /// <summary>
        /// Handles every button Click bubbling through the control; only clicks from a
        /// GridViewColumnHeader whose column is a GridListColumn start a sort, so other buttons and
        /// headers without such a column are ignored.
        /// </summary>
        private void SortColumn(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header == null)
            {
                return;
            }

            GridListColumn column = header.Column as GridListColumn;
            if (column == null)
            {
                return;
            }

            this.SortColumn(header, column, column.ColumnDefinition);
        }

        /// <summary>
        /// Chooses the direction, moves the glyph and installs a comparer on the default view. A
        /// newly clicked column always starts ascending; clicking the sorted column again flips it:
        /// ascending, then descending, then ascending again.
        /// </summary>
        private void SortColumn(GridViewColumnHeader header, GridListColumn column, IGridListViewColumnDefinition colDef)
        {
            ListSortDirection direction = ListSortDirection.Ascending;

            if (currentSorts.Count > 0)
            {
                // Index 0 holds the only sort ever kept, see currentSorts.
                SortDescription lastSort = currentSorts[0];

                // clicking the same column again toggles the direction
                if (lastSort.Column.ColumnDefinition == colDef)
                {
                    direction = lastSort.Direction != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                }

                currentSorts.Clear();
                RemoveSortGlyph(lastSort.Header);
            }

            currentSorts.Add(new SortDescription(column, direction, header));
            AddSortGlyph(header, direction);

            // Sorting goes through the default collection view of ItemsSource; when that view is
            // not a ListCollectionView no comparer is set, though the glyph is still shown.
            ListCollectionView view = CollectionViewSource.GetDefaultView(this.ItemsSource) as ListCollectionView;
            if (view != null)
            {
                // GridListViewSorter receives the definition and the direction, so rows are
                // ordered by that column's definition.
                view.CustomSort = new GridListViewSorter(colDef, direction);
            }
        }

        /// <summary>
        /// Keeps what the next sort needs: the column, to recognise a repeated click by its
        /// definition, the direction to toggle, and the header whose glyph must be removed.
        /// </summary>
        private struct SortDescription
        {
            #region Constructors and Destructors
            public SortDescription(GridListColumn column, ListSortDirection direction, GridViewColumnHeader header)
                : this()
            {
                this.Column = column;
                Direction = direction;
                Header = header;
            }
            #endregion

            #region Public Properties
            public ListSortDirection Direction { get; set; }

            public GridListColumn Column { get; set; }

            public GridViewColumnHeader Header { get; set; }
            #endregion
        }

        /// <summary>
        /// GridView column tied to one definition: the header shows Label with ColumnHelpText as
        /// tooltip, cells come from a per-definition template selector, and the width is bound
        /// two-way to CurrentWidth so definition and column stay in step.
        /// </summary>
        private class GridListColumn : GridViewColumn
        {
            #region Public Properties
            public IGridListViewColumnDefinition ColumnDefinition { get; private set; }
            #endregion

            #region Constructors and Destructors
            public GridListColumn(IGridListViewColumnDefinition definition)
            {
                ColumnDefinition = definition;

                GridViewColumnHeader headerCol = new GridViewColumnHeader();
                headerCol.Content = definition.Label;
                headerCol.ToolTip = definition.ColumnHelpText;
                headerCol.SizeChanged += Header_SizeChanged;
                Header = headerCol;

                CellTemplateSelector = new GridListColumnTemplateSelector(definition);

                // The width binding uses the definition itself as source, not the row item.
                Binding widthBinding = new Binding("CurrentWidth");
                widthBinding.Source = definition;
                widthBinding.Mode = BindingMode.TwoWay;
                widthBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BindingOperations.SetBinding(this, WidthProperty, widthBinding);
            }
            #endregion

            #region Methods
            /// <summary>
            /// Header resizes also write the width back, rounded by Convert.ToInt32 to the nearest
            /// integer with ties to even: 120.6 becomes 121 and 120.5 becomes 120.
            /// </summary>
            private void Header_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                ColumnDefinition.CurrentWidth = Convert.ToInt32(e.NewSize.Width);
            }
            #endregion
        }

        /// <summary>
        /// Produces the cell template for one definition; a new template is built on each call,
        /// because a method-based binding is tied to the specific row item passed in.
        /// </summary>
        private class GridListColumnTemplateSelector : DataTemplateSelector
        {
            private readonly IGridListViewColumnDefinition columnDef;

            public GridListColumnTemplateSelector(IGridListViewColumnDefinition column)
            {
                this.columnDef = column;
            }

            /// <summary>
            /// Every cell element gets the definition's HelpText as tooltip, while the header uses
            /// ColumnHelpText.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                BoolToLanguageConverter boolConverter = new BoolToLanguageConverter();
                NumberFormatter numbereFormatter = new NumberFormatter();

                // create the binding
                Binding columnBinding = this.CreateBinding(item);

                // get the generic element type
                FrameworkElementFactory factory;

                // The unqualified HeightProperty, WidthProperty, ToolTipProperty and
                // VisibilityProperty resolve through the enclosing GridListView to the
                // FrameworkElement properties, the same ones named explicitly in the next branch.
                // Color values are bound to the presenter's Border background.
                if (this.columnDef.DataFormat == ListViewColumnDataFormat.Color)
                {
                    // for the color we bind the border background to the binding,
                    factory = new FrameworkElementFactory(typeof(GaltenixColorPresenter));
                    factory.SetValue(HeightProperty, 16.0);
                    factory.SetValue(WidthProperty, 30.0);
                    factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                    factory.SetValue(ToolTipProperty, this.columnDef.HelpText);

                    if (columnBinding != null)
                    {
                        factory.SetBinding(Border.BackgroundProperty, columnBinding);
                    }
                }
                else if (this.columnDef.DataFormat == ListViewColumnDataFormat.EditableColor)
                {
                    // for the color we bind the border background to the binding,
                    factory = new FrameworkElementFactory(typeof(ColorPicker));
                    factory.SetValue(FrameworkElement.HeightProperty, 16.0);
                    factory.SetValue(FrameworkElement.WidthProperty, 30.0);
                    factory.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    factory.SetValue(FrameworkElement.ToolTipProperty, this.columnDef.HelpText);

                    // Two-way with the PropertyChanged trigger writes each color the picker
                    // selects straight back to the row's data.
                    if (columnBinding != null)
                    {
                        // this binding needs to be two way!
                        columnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        columnBinding.Mode = BindingMode.TwoWay;
                        factory.SetBinding(ColorPicker.CurrentColorProperty, columnBinding);
                    }
                }
                else if (this.columnDef.DataFormat == ListViewColumnDataFormat.EditableText)
                {
                    // The TextBox binding likewise updates the source on every keystroke rather
                    // than when focus leaves.
                    factory = new FrameworkElementFactory(typeof(TextBox));
                    factory.SetValue(ToolTipProperty, this.columnDef.HelpText);
                    if (columnBinding != null)
                    {
                        // this binding needs to be two way!
                        columnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        columnBinding.Mode = BindingMode.TwoWay;
                        factory.SetBinding(TextBox.TextProperty, columnBinding);
                    }
                }
                else
                {
                    // all others are just textblocks
                    factory = new FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
                    factory.SetValue(ToolTipProperty, this.columnDef.HelpText);
                    if (columnBinding != null)
                    {
                        factory.SetBinding(TextBlock.TextProperty, columnBinding);
                    }
                }

                // set the visibility binding (can also be nested if needed)
                if (!String.IsNullOrEmpty(this.columnDef.VisibilityPath))
                {
                    var visibilityBinding = new Binding(columnDef.VisibilityPath);
                    factory.SetBinding(VisibilityProperty, visibilityBinding);
                }

                // Format adjustments apply only when there is a value binding. Integer and Numeric
                // cells are right aligned and get a second binding to the same value whose
                // NumberToBrushConverter sets the text color. Numeric text also passes through
                // NumberFormatter with parameter "2" and StringFormat "N2"; Date uses "d", the
                // short date pattern, and DateTime "g", short date with short time. Boolean values
                // become text through BoolToLanguageConverter, and other formats are left as they
                // are.
                if (columnBinding != null)
                {
                    switch (this.columnDef.DataFormat)
                    {
                        case ListViewColumnDataFormat.Integer:
                            factory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
                            Binding convValueBinding = this.CreateBinding(item);
                            convValueBinding.Converter = new NumberToBrushConverter();
                            factory.SetBinding(TextBlock.ForegroundProperty, convValueBinding);
                            break;
                        case ListViewColumnDataFormat.Numeric:
                            factory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
                            columnBinding.StringFormat = "N2";
                            columnBinding.Converter = numbereFormatter;
                            columnBinding.ConverterParameter = "2";
                            convValueBinding = this.CreateBinding(item);
                            convValueBinding.Converter = new NumberToBrushConverter();
                            factory.SetBinding(TextBlock.ForegroundProperty, convValueBinding);
                            break;
                        case ListViewColumnDataFormat.Boolean:
                            columnBinding.Converter = boolConverter;
                            break;
                        case ListViewColumnDataFormat.Date:
                            columnBinding.StringFormat = "d";
                            break;
                        case ListViewColumnDataFormat.DateTime:
                            columnBinding.StringFormat = "g";
                            break;
                    }
                }

                return new DataTemplate { VisualTree = factory };
            }

            /// <summary>
            /// Builds the value binding for one item. With a MethodName, an ObjectDataProvider
            /// calls that method on the object at ObjectPath (or on the item when ObjectPath is
            /// null) with BindingPath as its single argument, and the path-less binding takes the
            /// method's result. When that object is null the result is null and the cell has no
            /// value binding. Without a MethodName, BindingPath is a plain path against the row's
            /// data context.
            /// </summary>
            private Binding CreateBinding(object item)
            {
                Binding columnBinding = null;
                if (!String.IsNullOrEmpty(columnDef.MethodName))
                {
                    var methodInvoker = columnDef.ObjectPath == null ? item : Utils.GetPropertyValueByPath(item, columnDef.ObjectPath);

                    if (methodInvoker != null)
                    {
                        var odp = new ObjectDataProvider();
                        odp.ObjectInstance = methodInvoker;
                        odp.MethodParameters.Add(columnDef.BindingPath);
                        odp.MethodName = columnDef.MethodName;

                        columnBinding = new Binding
                        {
                            Source = odp,
                        };
                    }
                }
                else
                {
                    columnBinding = new Binding(columnDef.BindingPath);
                }
                return columnBinding;
            }
        }

        /// <summary>
        /// Draws the sort triangle over a header; AddSortGlyph adds it and RemoveSortGlyph takes it
        /// away.
        /// </summary>
        private class SortGlyphAdorner : Adorner
        {
            #region Instance fields and auto properties
            private readonly GridViewColumnHeader columnHeader;
            private readonly ListSortDirection direction;
            #endregion

            #region Constructors and Destructors
            public SortGlyphAdorner(GridViewColumnHeader columnHeader, ListSortDirection direction) : base(columnHeader)
            {
                this.columnHeader = columnHeader;
                this.direction = direction;
            }
            #endregion

            #region Methods
            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);
                // Fills the glyph light gray with a one-pixel gray outline.
                drawingContext.DrawGeometry(Brushes.LightGray, new Pen(Brushes.Gray, 1), this.GetDefaultGlyph());
            }

            private Geometry GetDefaultGlyph()
            {
                // Places a triangle 10 wide and 5 high near the right edge. For a 100 by 24
                // header: x1 87, x2 97, x3 92, y1 9, y2 14, giving the points (87,9), (97,9),
                // (92,14), a downward triangle, used for descending.
                double columnHeaderWidth = columnHeader.ActualWidth - 13;
                double columnHeaderHeight = columnHeader.ActualHeight;
                double x1 = columnHeaderWidth;
                double x2 = columnHeaderWidth + 10;
                double x3 = columnHeaderWidth + 5;

                double y1 = (columnHeaderHeight / 2) - 3;
                double y2 = y1 + 5;

                // Ascending swaps the rows, giving (87,14), (97,14), (92,9), a triangle pointing
                // up.
                if (this.direction == ListSortDirection.Ascending)
                {
                    double tmp = y1;
                    y1 = y2;
                    y2 = tmp;
                }

                PathSegmentCollection segments = new PathSegmentCollection
                {
                    new LineSegment(new Point(x2, y1), true),
                    new LineSegment(new Point(x3, y2), true)
                };

                // The figure is closed, so the last point joins back to the start and the triangle
                // can be filled.
                PathFigure figure = new PathFigure(new Point(x1, y1), segments, true);
                PathFigureCollection figures = new PathFigureCollection { figure };

                return new PathGeometry(figures);
            }
            #endregion
        }
        #endregion
    }
}
