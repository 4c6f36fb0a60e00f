/*
 * A ListView whose GridView columns are generated from a bound IColumnManager. Setting
 * ColumnDefinitions builds one GridListColumn for each included definition, in CurrentPosition
 * order. Each column gets a template selector that builds cell templates from the definition's
 * data format. Header clicks go through the SortColumn overloads, which keep a single entry in
 * currentSorts, toggle its direction and sort the default collection view when ClientSideSorting
 * is on. The first Loaded event wires column-move tracking, restores the saved sort and hooks the
 * parent's close or unload so that positions and the sort column are saved through the column
 * manager. Context menu, Ctrl+E export, F5 rebuild and double-click commands are layered on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF;
using Frontend.WPF.Converters;
using Frontend.WPF.Converters.ValueConverters;
using Frontend.WPF.Framework.Values;
using Frontend.WPF.Icons;
using Frontend.WPF.View;
using Frontend.WPF.VisualTree;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Languages;
using Torvoza.Wpf.Controls;
using Torvoza.Wpf.Converters;

namespace Frontend.Controls.WPF.GridListView
{
    public partial class GridListView
    {
        /// <summary>
        /// Its change callback moves the CollectionChanged subscription from the old manager to the
        /// new one, then rebuilds every column.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionsProperty =
            DependencyProperty.Register("ColumnDefinitions", typeof(IColumnManager), typeof(GridListView), new UIPropertyMetadata(null, ColumnDefinitionsChanged));

        /// <summary>
        /// Runs from F5 (through Rebuild) and from the context menu's Refresh entry. After the
        /// column editor closes with OK, it also runs with the added columns as its parameter.
        /// </summary>
        public static readonly DependencyProperty RebuildItemsCommandProperty = DependencyProperty.Register("RebuildItemsCommand", typeof (ICommand), typeof (GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Executed with the data item of the row under the mouse, and only if CanExecute accepts
        /// that item.
        /// </summary>
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof (ICommand), typeof (GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Sort column applied through SetSort on first load and again each time ItemsSource
        /// changes. LoadSortColumn overwrites it with the persisted definition.
        /// </summary>
        public static readonly DependencyProperty CurrentSortColumnProperty =
            DependencyProperty.Register("CurrentSortColumn", typeof (IGridListViewColumnDefinition), typeof (GridListView),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// These items are placed above the built-in Edit/Export/Refresh entries, with a separator
        /// between them.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemsProperty =
            DependencyProperty.Register("ContextMenuItems", typeof (IEnumerable<ContextMenuItemViewModel>), typeof (GridListView),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Used as the command parameter for export, both from the menu and from Ctrl+E. It is also
        /// the header handed to the fallback exporter.
        /// </summary>
        public static readonly DependencyProperty ExcelExportHeaderProperty =
            DependencyProperty.Register("ExcelExportHeader", typeof (string), typeof (GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// When set, it supplies the comparer used for client-side sorting of a ListCollectionView,
        /// in place of GridListViewSorter.
        /// </summary>
        public static readonly DependencyProperty CustomSortProviderProperty =
            DependencyProperty.Register("CustomSortProvider", typeof (ICustomSorterProvider), typeof (GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// When false, a header click still moves the glyph, saves the sort column and raises
        /// SortChanged. Any CustomSort on a ListCollectionView is set to null instead of sorting.
        /// </summary>
        public static readonly DependencyProperty ClientSideSortingProperty =
            DependencyProperty.Register("ClientSideSorting", typeof (bool), typeof (GridListView), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ColumnFilterManagerProperty =
            DependencyProperty.Register("ColumnFilterManager", typeof (IColumnFilterManager), typeof (GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Registered default is false, but the constructor sets it to true. It gates both header
        /// clicks and every programmatic SortColumn call.
        /// </summary>
        public static readonly DependencyProperty AllowColumnSortingProperty = DependencyProperty.Register("AllowColumnSorting", typeof (bool), typeof (GridListView), new UIPropertyMetadata(false));

        /// <summary>
        /// Registered default is false; the constructor sets it to true.
        /// </summary>
        public static readonly DependencyProperty AllowColumnFilteringProperty =
            DependencyProperty.Register("AllowColumnFiltering", typeof(bool), typeof(GridListView), new UIPropertyMetadata(false));

        /// <summary>
        /// When null, AvailableExportToExcelCommand falls back to the built-in exporter.
        /// ColumnDefinitionsChanged raises CanExecuteChanged on it when it is a DelegateCommand.
        /// </summary>
        public static readonly DependencyProperty ExportToExcelCommandProperty = DependencyProperty.Register("ExportToExcelCommand", typeof(ICommand), typeof(GridListView), new UIPropertyMetadata(null));

        /// <summary>
        /// Holds at most one entry, because SortColumn clears the list before adding. Index 0 is
        /// read to toggle direction, to persist the sort and to build SortChanged arguments.
        /// </summary>
        private readonly List<SortDescription> currentSorts = new List<SortDescription>();
        /// <summary>
        /// Resource keys resolved with TryFindResource for every column SetupColumns builds. If a
        /// key is not found, the column receives null.
        /// </summary>
        private const string SortGlyphKey = "ColumnHeaderSortGlyph";
        private const string GridColumnHeaderStyle = "GridColumnHeaderStyle";

        public GridListView()
        {
            InitializeComponent();
            EditColumnsCommand = new DelegateCommand(EditColumns);
            // GridViewColumnHeader derives from ButtonBase, so header clicks bubble here as
            // ClickEvent. SortColumn then filters on OriginalSource so that other buttons inside
            // the list are ignored.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(SortColumn));
            MouseDoubleClick += OnDoubleClick;
            KeyDown += OnKeyDown;
            Loaded += GridListViewLoaded;
            // The menu contents are rebuilt on every opening by CreateContextMenu, rather than
            // being set up once here.
            ContextMenuOpening += CreateContextMenu;
            ContextMenu = new System.Windows.Controls.ContextMenu();
            // Turns sorting and filtering on for every instance, overriding the false defaults in
            // the property registrations.
            AllowColumnSorting = true;
            AllowColumnFiltering = true;
        }

        [Bindable(true)]
        public bool ClientSideSorting
        {
            get { return (bool) GetValue(ClientSideSortingProperty); }
            set { SetValue(ClientSideSortingProperty, value); }
        }

        [Bindable(true)]
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get { return (IEnumerable<ContextMenuItemViewModel>) GetValue(ContextMenuItemsProperty); }
            set { SetValue(ContextMenuItemsProperty, value); }
        }

        [Bindable(true)]
        public IColumnManager ColumnDefinitions
        {
            get { return (IColumnManager) GetValue(ColumnDefinitionsProperty); }
            set { SetValue(ColumnDefinitionsProperty, value); }
        }

        [Bindable(true)]
        public IList SelectedItems
        {
            // Uses "as", so a value that is not an IList reads back as null.
            get { return GetValue(SelectedItemsProperty) as IList; }
            set { SetValue(SelectedItemsProperty, value); }
        }

        [Bindable(true)]
        public ICommand RebuildItemsCommand
        {
            get { return (ICommand) GetValue(RebuildItemsCommandProperty); }
            set { SetValue(RebuildItemsCommandProperty, value); }
        }

        [Bindable(true)]
        public ICommand DoubleClickCommand
        {
            get { return (ICommand) GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        [Bindable(true)]
        public IGridListViewColumnDefinition CurrentSortColumn
        {
            get { return (IGridListViewColumnDefinition) GetValue(CurrentSortColumnProperty); }
            set { SetValue(CurrentSortColumnProperty, value); }
        }

        [Bindable(true)]
        public string ExcelExportHeader
        {
            get { return (string) GetValue(ExcelExportHeaderProperty); }
            set { SetValue(ExcelExportHeaderProperty, value); }
        }

        [Bindable(true)]
        public ICustomSorterProvider CustomSortProvider
        {
            get { return (ICustomSorterProvider) GetValue(CustomSortProviderProperty); }
            set { SetValue(CustomSortProviderProperty, value); }
        }

        [Bindable(true)]
        public IColumnFilterManager ColumnFilterManager
        {
            get { return (IColumnFilterManager) GetValue(ColumnFilterManagerProperty); }
            set { SetValue(ColumnFilterManagerProperty, value); }
        }

        [Bindable(true)]
        public bool AllowColumnSorting
        {
            get { return (bool) GetValue(AllowColumnSortingProperty); }
            set { SetValue(AllowColumnSortingProperty, value); }
        }

        [Bindable(true)]
        public bool AllowColumnFiltering
        {
            get { return (bool) GetValue(AllowColumnFilteringProperty); }
            set { SetValue(AllowColumnFilteringProperty, value); }
        }

        [Bindable(true)]
        public ICommand ExportToExcelCommand
        {
            get { return (ICommand)GetValue(ExportToExcelCommandProperty); }
            set { SetValue(ExportToExcelCommandProperty, value); }
        }

        /// <summary>
        /// With no bound export command, each read creates a new DelegateCommand that wraps the
        /// fallback exporter.
        /// </summary>
        public ICommand AvailableExportToExcelCommand => ExportToExcelCommand ?? new DelegateCommand(ExportToExcelUsingFallbackExporter);

        /// <summary>
        /// Opens the column add/remove dialog and is offered from the context menu.
        /// </summary>
        public ICommand EditColumnsCommand { get; }

        /// <summary>
        /// Forwards to the protected ListBox.SetSelectedItems so callers outside the control can
        /// replace the selection.
        /// </summary>
        public void SelectItems(IEnumerable items)
        {
            SetSelectedItems(items);
        }

        /// <summary>
        /// Re-queries every ObjectDataProvider of every column, which re-evaluates the method- and
        /// function-based cells. The cast assumes all columns are GridListColumn, which
        /// SetupColumns guarantees.
        /// </summary>
        public void ForceRefresh()
        {
            foreach (GridListColumn c in ((GridView) View).Columns)
            {
                c.Refresh();
            }
        }

        /// <summary>
        /// Refreshes only providers whose ObjectInstance is this exact object, compared by
        /// reference. Function columns use the template selector as their instance, and ObjectPath
        /// columns use the resolved sub-object, so the row item alone does not match those.
        /// </summary>
        public void Refresh(object item)
        {
            foreach (GridListColumn c in ((GridView)View).Columns)
            {
                c.Refresh(item);
            }
        }

        /// <summary>
        /// Receives a collection holding the current sort, keyed by each definition's SortStringId
        /// rather than its BindingPath.
        /// </summary>
        public event Action<SortDescriptionCollection> SortChanged;

        /// <summary>
        /// Raised before the menu is built, so handlers can still change ContextMenuItems for this
        /// opening.
        /// </summary>
        public event EventHandler OnListContextMenuBuilding;

        /// <summary>
        /// Makes every row use ListViewItemEx, so its deferred-selection behaviour applies to all
        /// rows.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListViewItemEx();
        }

        /// <summary>
        /// When the user presses on a row that is already selected, the selection change is delayed
        /// until the button is released. The existing selection, such as a multi-row selection,
        /// therefore stays intact while the button is held. Leaving the row before release drops
        /// the pending click.
        /// </summary>
        private sealed class ListViewItemEx : ListViewItem
        {
            private bool deferSelection;

            protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                // Only a single click on an already selected row is deferred. Double clicks and
                // clicks on unselected rows select immediately.
                if (e.ClickCount == 1 && IsSelected)
                {
                    deferSelection = true;
                }
                else
                {
                    base.OnMouseLeftButtonDown(e);
                }
            }

            protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                if (deferSelection)
                {
                    try
                    {
                        // Replays the deferred press using the release event's arguments, so the
                        // selection changes at mouse-up instead.
                        base.OnMouseLeftButtonDown(e);
                    }
                    finally
                    {
                        // Cleared in finally so that an exception from the base handler cannot
                        // leave the flag stuck for the next click.
                        deferSelection = false;
                    }
                }

                base.OnMouseLeftButtonUp(e);
            }

            protected override void OnMouseLeave(MouseEventArgs e)
            {
                // Cancels a pending deferred selection when the pointer leaves the row before
                // release.
                deferSelection = false;
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// A grid column bound to one definition. Its header's DataContext is the column itself, so
        /// the header style can bind to SortImageSource, RotateTransform, SortGlyphVisibility and
        /// TooltipText. Changes are announced through GridViewColumn's PropertyChanged.
        /// </summary>
        private sealed class GridListColumn : GridViewColumn
        {
            /// <summary>
            /// The same list instance the template selector fills. Providers created later, when
            /// cells are templated, are therefore reachable by Refresh.
            /// </summary>
            private readonly IList<ObjectDataProvider> providers;

            private Visibility sortGlyphVisibility;

            private RotateTransform rotateTransform;

            private string tooltipText;

            public GridListColumn(IGridListViewColumnDefinition definition, Viewbox sortIcon, Style gridColumnHeaderStyle)
            {
                ColumnDefinition = definition;
                // The sort glyph Viewbox from resources is turned into an image source once per
                // column.
                SortImageSource = DrawingImageFactory.CreateFromViewbox(sortIcon, OverlayIconPlacement.Center);
                GridViewColumnHeader header = BuildHeader(definition, gridColumnHeaderStyle);
                // Header resizes are written back to the definition's CurrentWidth, in addition to
                // the two-way binding below.
                header.SizeChanged += HeaderSizeChanged;
                Header = header;
                var selector = new GridListColumnTemplateSelector(definition, header);
                CellTemplateSelector = selector;
                providers = selector.Providers;
                // The column width and the definition's CurrentWidth stay in sync in both
                // directions, converted by IntToColumnWidthConverter.
                Binding widthBinding = new Binding("CurrentWidth")
                                       {
                                           Source = definition,
                                           Mode = BindingMode.TwoWay,
                                           UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                           Converter = new IntToColumnWidthConverter()
                                       };
                BindingOperations.SetBinding(this, WidthProperty, widthBinding);
                SortGlyphVisibility = Visibility.Collapsed;
                // Lets the header template bind to this column's glyph and tooltip properties.
                header.DataContext = this;

                // Sets only the header alignment; the text alignment value is not used here.
                GridListColumnTemplateSelector.SetAlignmentBasedOnFormat(definition.DataFormat, (alignment, textAlignment) => header.HorizontalContentAlignment = alignment);
            }

            public ImageSource SortImageSource { get; }

            /// <summary>
            /// Tooltip for the sort state, set by ShowAndRotateSortGlyph to the localized Ascending
            /// or Descending text.
            /// </summary>
            public string TooltipText
            {
                get
                {
                    return tooltipText;
                }
                set
                {
                    tooltipText = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(TooltipText)));
                }
            }

            /// <summary>
            /// Rotation for the sort glyph: 0 degrees for ascending and 180 for descending.
            /// </summary>
            public RotateTransform RotateTransform
            {
                get
                {
                    return rotateTransform;
                }
                set
                {
                    rotateTransform = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(RotateTransform)));
                }
            }

            public Visibility SortGlyphVisibility
            {
                get
                {
                    return sortGlyphVisibility;
                }
                set
                {
                    sortGlyphVisibility = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SortGlyphVisibility)));
                }
            }

            public IGridListViewColumnDefinition ColumnDefinition { get; }

            /// <summary>
            /// Re-queries every provider this column has created.
            /// </summary>
            public void Refresh()
            {
                providers.ForEach(p => p.Refresh());
            }

            public void Refresh(object item)
            {
                // Matches on ObjectInstance by reference, so only providers built directly on this
                // object are refreshed.
                providers.Where(p => p.ObjectInstance == item).ForEach(p => p.Refresh());
            }

            /// <summary>
            /// The header content is an empty, non-focusable Control whose look comes entirely from
            /// the header style. The definition's ColumnHelpText is shown as the header tooltip.
            /// </summary>
            private static GridViewColumnHeader BuildHeader(IGridListViewColumnDefinition definition, Style gridColumnHeaderStyle)
            {
                var header = new GridViewColumnHeader();
                header.Content = new Control { Style = gridColumnHeaderStyle, IsTabStop = false };
                header.ToolTip = definition.ColumnHelpText;
                return header;
            }

            private void HeaderSizeChanged(object sender, SizeChangedEventArgs e)
            {
                // Convert.ToInt32 rounds half to even, so a width of 120.5 is stored as 120 and a
                // width of 121.5 as 122.
                ColumnDefinition.CurrentWidth = Convert.ToInt32(e.NewSize.Width);
            }
        }

        /// <summary>
        /// Builds a DataTemplate per item from the column definition. Item-dependent bindings that
        /// call methods or functions are backed by ObjectDataProviders, which are collected in
        /// Providers so they can be refreshed later.
        /// </summary>
        private sealed class GridListColumnTemplateSelector : DataTemplateSelector
        {
            private readonly IGridListViewColumnDefinition columnDef;
            private readonly GridViewColumnHeader gridViewColumnHeader;
            /// <summary>
            /// Reused for every Boolean cell produced by this selector.
            /// </summary>
            private readonly BoolToLanguageConverter boolToLanguageConverter = new BoolToLanguageConverter();

            public GridListColumnTemplateSelector(IGridListViewColumnDefinition column, GridViewColumnHeader gridViewColumnHeader)
            {
                columnDef = column;
                this.gridViewColumnHeader = gridViewColumnHeader;
                Providers = new List<ObjectDataProvider>();
            }

            public IList<ObjectDataProvider> Providers { get; }

            /// <summary>
            /// Numeric formats are right-aligned, color and image formats are centered, and every
            /// other format, including text and dates, is left-aligned.
            /// </summary>
            public static void SetAlignmentBasedOnFormat(ListViewColumnDataFormat dataFormat, Action<HorizontalAlignment, TextAlignment> setAlignment)
            {
                switch (dataFormat)
                {
                    case ListViewColumnDataFormat.Integer:
                    case ListViewColumnDataFormat.Numeric:
                    case ListViewColumnDataFormat.Currency:
                        setAlignment(HorizontalAlignment.Right, TextAlignment.Right);
                        break;
                    case ListViewColumnDataFormat.Color:
                    case ListViewColumnDataFormat.EditableColor:
                    case ListViewColumnDataFormat.ImageAsString:
                    case ListViewColumnDataFormat.ImageSource:
                        setAlignment(HorizontalAlignment.Center, TextAlignment.Center);
                        break;
                    default:
                        setAlignment(HorizontalAlignment.Left, TextAlignment.Left);
                        break;
                }
            }

            /// <summary>
            /// A definition's CustomTemplate always wins. Otherwise a new template is built for
            /// each call, because the binding may depend on the item itself.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (columnDef.CustomTemplate != null)
                {
                    return columnDef.CustomTemplate;
                }

                var formatter = new NumberFormatter();
                var boolConverter = new StringToImageSourceConverter { ResourceLocator = new ResourceLocator() };

                FrameworkElementFactory factory;
                // May be null when the definition uses a method or function and its target object
                // resolves to null. The element is then created without a value binding.
                Binding binding = CreateBinding(item);
                switch (columnDef.DataFormat)
                {
                    case ListViewColumnDataFormat.Color:
                        factory = new FrameworkElementFactory(typeof(GaltenixColorPresenter));
                        // A fixed 16x30 colour swatch. A null or failed value shows black rather
                        // than an empty area.
                        factory.SetValue(HeightProperty, 16d);
                        factory.SetValue(WidthProperty, 30d);
                        factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                        factory.SetValue(ToolTipProperty, columnDef.HelpText);
                        if (binding != null)
                        {
                            binding.TargetNullValue = new SolidColorBrush(Colors.Black);
                            binding.FallbackValue = new SolidColorBrush(Colors.Black);
                            factory.SetBinding(BackgroundProperty, binding);
                        }

                        break;
                    case ListViewColumnDataFormat.EditableColor:
                        // Editable colour: the picker writes its colour back to the source on
                        // every change.
                        factory = new FrameworkElementFactory(typeof(Controls.WPF.ColorPicker.ColorPicker));
                        factory.SetValue(HeightProperty, 20d);
                        factory.SetValue(WidthProperty, 20d);
                        factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                        factory.SetValue(ToolTipProperty, columnDef.HelpText);
                        if (binding != null)
                        {
                            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            binding.Mode = BindingMode.TwoWay;
                            factory.SetBinding(Controls.WPF.ColorPicker.ColorPicker.CurrentColorProperty, binding);
                        }

                        break;
                    case ListViewColumnDataFormat.ImageAsString:
                    case ListViewColumnDataFormat.ImageSource:
                        // A 16x16 image. ImageAsString also gets a string-to-image converter
                        // further down.
                        factory = new FrameworkElementFactory(typeof(Image));
                        factory.SetValue(HeightProperty, 16d);
                        factory.SetValue(WidthProperty, 16d);
                        factory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
                        factory.SetValue(ToolTipProperty, columnDef.HelpText);
                        if (binding != null)
                        {
                            factory.SetBinding(Image.SourceProperty, binding);
                        }

                        break;
                    case ListViewColumnDataFormat.EditableText:
                        // Editable text pushes every keystroke back to the source, in both
                        // directions.
                        factory = new FrameworkElementFactory(typeof(TextBox));
                        factory.SetValue(ToolTipProperty, columnDef.HelpText);
                        if (binding != null)
                        {
                            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            binding.Mode = BindingMode.TwoWay;
                            factory.SetBinding(TextBox.TextProperty, binding);
                        }

                        break;
                    default:
                        // Default cell: a trimmed TextBlock. Only the Normal format strips line
                        // breaks; the formats handled below replace or add converters.
                        factory = new FrameworkElementFactory(typeof(TextBlock));
                        factory.SetValue(ToolTipProperty, columnDef.HelpText);
                        factory.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
                        if (binding != null)
                        {
                            if (columnDef.DataFormat == ListViewColumnDataFormat.Normal)
                            {
                                binding.Converter = new RemoveNewLineConverter();
                            }

                            factory.SetBinding(TextBlock.TextProperty, binding);
                        }

                        break;
                }

                // The visibility path is resolved against the row's DataContext, so each row can
                // hide its own cell.
                if (!string.IsNullOrEmpty(columnDef.VisibilityPath))
                {
                    var visibilityBinding = new Binding(columnDef.VisibilityPath);
                    factory.SetBinding(VisibilityProperty, visibilityBinding);
                }

                // The factory holds the same Binding object, so the StringFormat and Converter
                // changes below still reach the template.
                var template = new DataTemplate { VisualTree = factory };
                // Without a value binding there is nothing to format, so alignment is left as it
                // is.
                if (binding == null)
                {
                    return template;
                }

                switch (columnDef.DataFormat)
                {
                    case ListViewColumnDataFormat.Numeric:
                        // Numeric example: the binding uses "N2" and hands NumberFormatter the
                        // parameter "2", so 1234.5 is shown with two decimals in the current
                        // culture.
                        binding.StringFormat = "N2";
                        binding.Converter = formatter;
                        binding.ConverterParameter = "2";
                        break;
                    case ListViewColumnDataFormat.Currency:
                        // Currency is shown with no decimals. A second binding to the same value
                        // sets the text colour through NumberToBrushConverter.
                        binding.StringFormat = "N0";
                        binding.Converter = formatter;
                        binding.ConverterParameter = "0";
                        Binding colorBinding = CreateBinding(item);
                        colorBinding.Converter = new NumberToBrushConverter();
                        factory.SetBinding(TextBlock.ForegroundProperty, colorBinding);

                        break;
                    case ListViewColumnDataFormat.Boolean:
                        // Boolean values are shown as language text through the shared converter.
                        binding.Converter = boolToLanguageConverter;
                        break;
                    case ListViewColumnDataFormat.Date:
                        // "d" is the culture's short date pattern, and "g" used for DateTime below
                        // is its short date with short time.
                        binding.StringFormat = "d";
                        break;
                    case ListViewColumnDataFormat.DateTime:
                        binding.StringFormat = "g";
                        break;
                    case ListViewColumnDataFormat.ImageAsString:
                        // ImageAsString turns the string value into an ImageSource using a
                        // ResourceLocator.
                        binding.Converter = boolConverter;
                        break;
                }

                // Repeats the header alignment and also sets the cell's text alignment, so header
                // and cells line up.
                SetAlignmentBasedOnFormat(columnDef.DataFormat, (elementAlignment, textAlignment) =>
                                                                {
                                                                    gridViewColumnHeader.HorizontalContentAlignment = elementAlignment;
                                                                    factory.SetValue(TextBlock.TextAlignmentProperty, textAlignment);
                                                                });

                return template;
            }

            /// <summary>
            /// Called through reflection by Function-column providers, using the method name
            /// "EvaluateFunction". Its name, public visibility and parameter order must match
            /// CreateBinding.
            /// </summary>
            public object EvaluateFunction(object item, Func<object, object> func)
            {
                return func(item);
            }

            /// <summary>
            /// Selects the binding source in priority order: MethodName, then Function, then a
            /// plain BindingPath.
            /// </summary>
            private Binding CreateBinding(object item)
            {
                Binding binding = null;
                if (!string.IsNullOrEmpty(columnDef.MethodName))
                {
                    // With an ObjectPath, the method is called on the object at that path rather
                    // than on the row item. A null result means no binding is created.
                    object obj = columnDef.HasObjectPath ? ReflectionHelper.GetPropertyValueByPath(item, columnDef.ObjectPath) : item;
                    if (obj != null)
                    {
                        var provider = new ObjectDataProvider { ObjectInstance = obj };
                        provider.MethodParameters.Add(columnDef.MethodParameter);
                        provider.MethodName = columnDef.MethodName;
                        // Registered so that ForceRefresh and Refresh(item) can re-run this call
                        // later.
                        Providers.Add(provider);
                        binding = new Binding { Source = provider };
                        var itemViewModel = item as IItemViewModel;
                        if (itemViewModel != null)
                        {
                            // Row view models that raise RefreshItem cause this cell's method to
                            // be called again.
                            itemViewModel.RefreshItem += (sender, args) => provider.Refresh();
                        }
                    }
                }
                else if (columnDef.Function != null)
                {
                    object obj = columnDef.HasObjectPath ? ReflectionHelper.GetPropertyValueByPath(item, columnDef.ObjectPath) : item;
                    if (obj != null)
                    {
                        // The provider calls EvaluateFunction on this selector with (target
                        // object, function), which returns func(target).
                        var provider = new ObjectDataProvider { ObjectInstance = this };
                        provider.MethodParameters.Add(obj);
                        provider.MethodParameters.Add(columnDef.Function);
                        provider.MethodName = "EvaluateFunction";
                        Providers.Add(provider);
                        binding = new Binding { Source = provider };
                    }
                }
                else
                {
                    // Ordinary property binding, relative to the row's DataContext.
                    binding = new Binding(columnDef.BindingPath);
                }

                return binding;
            }
        }

        /// <summary>
        /// Assumes the sender is a GridListView. A null new manager only detaches the old one and
        /// leaves the existing columns in place.
        /// </summary>
        private static void ColumnDefinitionsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = sender as GridListView;
            var newValue = e.NewValue as IColumnManager;
            var oldValue = e.OldValue as IColumnManager;
            if (oldValue != null)
            {
                oldValue.ColumnCollection.CollectionChanged -= view.ColumnDefinitionCollectionChanged;
            }

            if (newValue == null)
            {
                return;
            }

            newValue.ColumnCollection.CollectionChanged += view.ColumnDefinitionCollectionChanged;
            view.SetupColumns();
            (view.ExportToExcelCommand as DelegateCommand)?.RaiseCanExecuteChanged();
        }

        private static void ShowAndRotateSortGlyph(GridListColumn column, ListSortDirection direction)
        {
            column.SortGlyphVisibility = Visibility.Visible;
            // Example: Descending rotates the glyph by 180 degrees and sets the tooltip to the
            // LANG_DESCENDING text; Ascending uses 0 degrees.
            column.RotateTransform = direction == ListSortDirection.Descending ? new RotateTransform(180) : new RotateTransform(0);
            column.TooltipText = direction == ListSortDirection.Descending ? Languages.Language.GetLang("LANG_DESCENDING") : Languages.Language.GetLang("LANG_ASCENDING");
        }

        private static void RemoveSortGlyph(GridListColumn column)
        {
            // Only hides the glyph; the rotation and tooltip are left as they are.
            column.SortGlyphVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any change to the definition collection, of any kind, rebuilds all columns.
        /// </summary>
        private void ColumnDefinitionCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            SetupColumns();
        }

        /// <summary>
        /// Uses the one-argument overload, which starts ascending or toggles when the column is
        /// already sorted.
        /// </summary>
        private void SetSort(IGridListViewColumnDefinition columnDefinition)
        {
            SortColumn(columnDefinition);
        }

        [SuppressMessage("Style", "IDE0021:Use expression body for methods", Justification = "Easier to add breakpoints.")]
        private void CreateContextMenu(object sender, ContextMenuEventArgs e)
        {
            OnListContextMenuBuilding?.Invoke(this, EventArgs.Empty);
            if (!(e.Source is FrameworkElement source))
                return;
            source.ContextMenu = new System.Windows.Controls.ContextMenu();
            if (ContextMenuItems != null && ContextMenuItems.Any())
            {
                AddContextMenuItems(source.ContextMenu.Items, ContextMenuItems);
                source.ContextMenu.Items.Add(new Separator());
            }
            source.ContextMenu.Items.Add(new MenuItem { Header = Languages.Language.GetLang("LANG_EDIT_COLUMN_SETTINGS"), Command = EditColumnsCommand });
            source.ContextMenu.Items.Add(new MenuItem { Header = Languages.Language.GetLang("LANG_EXPORT_TO_EXCEL"), InputGestureText = "CTRL+E", Command = AvailableExportToExcelCommand, CommandParameter = ExcelExportHeader });
            if (RebuildItemsCommand != null)
            {
                source.ContextMenu.Items.Add(new MenuItem { Header = Languages.Language.GetLang("LANG_REFRESH"), InputGestureText = "F5", Command = RebuildItemsCommand });
            }
        }

        /// <summary>
        /// Recursive: each view model becomes a Separator or a MenuItem. The item's IsEnabled and
        /// IsChecked changes are pushed to the created MenuItem, and submenus are rebuilt whenever
        /// SubMenuItems changes.
        /// </summary>
        private void AddContextMenuItems(IList items, IEnumerable<ContextMenuItemViewModel> viewModels)
        {
            foreach (ContextMenuItemViewModel item in viewModels)
            {
                if (item.IsSeparator)
                {
                    items.Add(new Separator());
                }
                else
                {
                    var menuItem = new MenuItem
                                       {
                                           Header = item.Header,
                                           FontWeight = item.FontWeight,
                                           Command = item.Command,
                                           CommandParameter = item.Parameter,
                                           IsChecked = item.IsChecked,
                                           IsEnabled = item.IsEnabled,
                                           InputGestureText = item.InputGestureText,
                                           HorizontalContentAlignment = HorizontalAlignment.Center,
                                           VerticalContentAlignment = VerticalAlignment.Center
                                       };

                    item.SubscribeToChange(() => item.IsEnabled, v => menuItem.IsEnabled = v.IsEnabled);
                    item.SubscribeToChange(() => item.IsChecked, v => menuItem.IsChecked = v.IsChecked);
                    items.Add(menuItem);

                    var menu = item as ISubMenuBuilder;
                    // Lets builder items fill SubMenuItems before it is read below.
                    menu?.BuildSubMenu();
                    if (item.SubMenuItems != null)
                    {
                        item.SubMenuItems.CollectionChanged += (s, e) =>
                                                                   {
                                                                       // The submenu is cleared and rebuilt from scratch on
                                                                       // every change, rather than patched.
                                                                       menuItem.Items.Clear();
                                                                       AddContextMenuItems(menuItem.Items, item.SubMenuItems);
                                                                   };
                        if (item.SubMenuItems.Count > 0)
                        {
                            AddContextMenuItems(menuItem.Items, item.SubMenuItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once only, since it unsubscribes itself. Close hooks are attached here because the
        /// parent window or control can only be found once the control is in the visual tree.
        /// </summary>
        private void GridListViewLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= GridListViewLoaded;
            AttatchCloseEvent();
            ((GridView) View).Columns.CollectionChanged += (o, args) =>
                                                           {
                                                               // Only column drags (Move) are saved here.
                                                               // Rebuilding the columns also fires this event but
                                                               // is ignored.
                                                               if (args.Action != NotifyCollectionChangedAction.Move)
                                                               {
                                                                   return;
                                                               }

                                                               UpdatePositions();
                                                               ColumnDefinitions.Save();
                                                           };
            if (CurrentSortColumn != null)
            {
                SetSort(CurrentSortColumn);
            }

            // Re-applies the sort whenever ItemsSource is replaced, because the sort lives on the
            // default view of the old source.
            DependencyPropertyDescriptor.FromProperty(ItemsSourceProperty, typeof(GridListView))?.AddValueChanged(this, (o, args) => SetSort(CurrentSortColumn));
            LoadSortColumn();
        }

        /// <summary>
        /// Restores the sort saved by the column manager. It then raises SortChanged with whatever
        /// currentSorts holds, which is empty if sorting is disabled or the column is not shown.
        /// </summary>
        private void LoadSortColumn()
        {
            if (ColumnDefinitions == null)
            {
                return;
            }

            SortColumn sortColumn = ColumnDefinitions.LoadSortColumn();
            CurrentSortColumn = sortColumn.Definition;
            SortColumn(CurrentSortColumn, sortColumn.Direction);
            var sorts = new SortDescriptionCollection();
            currentSorts.ForEach(x => sorts.Add(new System.ComponentModel.SortDescription(x.Column.ColumnDefinition.SortStringId, x.Direction)));
            SortChanged?.Invoke(sorts);
        }

        /// <summary>
        /// Hooks exactly one save trigger. The parent Window's Closed is used unless its type name
        /// is in the modalWindows list. Otherwise it uses the parent UserControl's Unloaded, and
        /// failing that an IUnloadableView's OnUnloaded.
        /// </summary>
        private void AttatchCloseEvent()
        {
            string[] modalWindows = { "PreloadUi" };
            if (this.GetParent(typeof(Window)) is Window parentWindow && !modalWindows.Contains(parentWindow.GetType().Name))
            {
                parentWindow.Closed += WindowClosed;
                return;
            }

            if (this.GetParent(typeof(UserControl)) is UserControl parentUserControl)
            {
                parentUserControl.Unloaded += WindowClosed;
                return;
            }

            var unloadableView = this.GetParentWithInterface<IUnloadableView>();
            if (unloadableView != null)
            {
                unloadableView.OnUnloaded += WindowClosed;
            }
        }

        /// <summary>
        /// Writes the current column order into the definitions before asking the manager to save.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            UpdatePositions();
            ColumnDefinitions?.Save();
        }

        /// <summary>
        /// Discards every column and rebuilds from included definitions in CurrentPosition order,
        /// so widths and order come from the definitions. Requires ColumnDefinitions to be
        /// non-null.
        /// </summary>
        private void SetupColumns()
        {
            var grid = (GridView) View;
            grid.Columns.Clear();
            foreach (IGridListViewColumnDefinition c in ColumnDefinitions.ColumnCollection
                                                                         .Where(c => c.IsIncluded)
                                                                         .OrderBy(c => c.CurrentPosition))
            {
                var column = new GridListColumn(c, TryFindSortGlyph(), TryFindGridColumnHeaderStyle());
                grid.Columns.Add(column);
            }
        }

        private Viewbox TryFindSortGlyph()
        {
            return (Viewbox) TryFindResource(SortGlyphKey);
        }

        private Style TryFindGridColumnHeaderStyle()
        {
            return (Style) TryFindResource(GridColumnHeaderStyle);
        }

        /// <summary>
        /// Numbers shown columns from 1 in their visual order. For example, after dragging the
        /// third column first, the definitions receive 1, 2 and 3 in the new order. Excluded
        /// definitions keep their old positions.
        /// </summary>
        private void UpdatePositions()
        {
            var grid = (GridView) View;
            int index = 1;
            foreach (GridListColumn c in grid.Columns)
            {
                c.ColumnDefinition.CurrentPosition = index++;
            }
        }

        [SuppressMessage("Style", "IDE0021:Use expression body for methods", Justification = "Easier to add breakpoints.")]
        private void ExportToExcelUsingFallbackExporter()
        {
            List<object> items = ItemsSource.Cast<object>().ToList();

            Frontend.Infrastructure.DI.Container.Instance.Get<IListExporter>(true)?.ExportToExcelFromList(ExcelExportHeader, ColumnDefinitions.ColumnCollection, items);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl must be the only modifier held, so Ctrl+Shift+E does not export.
            if (e.Key == Key.E && Keyboard.Modifiers == ModifierKeys.Control)
            {
                AvailableExportToExcelCommand.Execute(ExcelExportHeader);
            }
            else if (e.Key == Key.F5 && RebuildItemsCommand != null)
            {
                Rebuild();
            }
        }

        /// <summary>
        /// Copies the selection before running the command, then clears it and re-adds the same
        /// objects. In Single selection mode it returns at once and the command is not run.
        /// </summary>
        private void Rebuild()
        {
            if (SelectionMode == SelectionMode.Single)
            {
                return;
            }

            var selection = new List<object>();
            foreach (object item in SelectedItems)
            {
                selection.Add(item);
            }

            RebuildItemsCommand.Execute(this);
            SelectedItems.Clear();
            foreach (object item in selection)
            {
                SelectedItems.Add(item);
            }
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:Element documentation should be spelled correctly")]
        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClickCommand == null)
            {
                return;
            }

            if (!(sender is GridListView grid))
            {
                return;
            }

            // Finds the row under the mouse by hit-testing and walking up the visual tree. Double
            // clicks on headers or empty space find no ListViewItem and are ignored.
            DependencyObject originalSource = VisualTreeHelper.HitTest(grid, e.GetPosition(grid)).VisualHit;

            while (originalSource != null && !(originalSource is ListViewItem))
            {
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }

            if (originalSource == null)
            {
                return;
            }

            object dataItem = grid.ItemContainerGenerator.ItemFromContainer(originalSource);
            if (!DoubleClickCommand.CanExecute(dataItem))
            {
                return;
            }

            DoubleClickCommand.Execute(dataItem);
        }

        /// <summary>
        /// Header-click entry point. After sorting, currentSorts[0] holds the direction just
        /// chosen; it is persisted, and SortChanged is raised if anyone listens.
        /// </summary>
        private void SortColumn(object sender, RoutedEventArgs e)
        {
            if (!AllowColumnSorting)
            {
                return;
            }

            if (!(e.OriginalSource is GridViewColumnHeader headerClicked))
            {
                return;
            }

            if (!(headerClicked.Column is GridListColumn c))
            {
                return;
            }

            IGridListViewColumnDefinition definition = c.ColumnDefinition;

            SortColumn(definition);
            // Relies on the sort call above having added an entry, which needs the clicked column
            // to match its definition.
            ColumnDefinitions.SaveSortColumn(definition, currentSorts[0].Direction);
            if (SortChanged == null)
            {
                return;
            }

            var sorts = new SortDescriptionCollection();
            currentSorts.ForEach(x => sorts.Add(new System.ComponentModel.SortDescription(x.Column.ColumnDefinition.SortStringId, x.Direction)));
            SortChanged(sorts);
        }

        /// <summary>
        /// Flips the direction of a column that is already sorted when its header is clicked again.
        /// </summary>
        private ListSortDirection ReverseDirection(ListSortDirection direction)
        {
            if (direction == ListSortDirection.Descending)
            {
                return ListSortDirection.Ascending;
            }
            
            return ListSortDirection.Descending;
        }

        /// <summary>
        /// This private struct hides System.ComponentModel.SortDescription inside this class, which
        /// is why that type is written with its full name wherever it is needed.
        /// </summary>
        private struct SortDescription
        {
            public SortDescription(GridListColumn column, ListSortDirection direction, GridViewColumnHeader header)
            {
                Column = column;
                Direction = direction;
                Header = header;
            }

            public ListSortDirection Direction { get; }

            public GridListColumn Column { get; }

            public GridViewColumnHeader Header { get; }
        }

        /// <summary>
        /// New columns start ascending; the core overload may still toggle the direction.
        /// </summary>
        private void SortColumn(IGridListViewColumnDefinition columnDefinition)
        {
            SortColumn(columnDefinition, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Example: clicking Name sorts it ascending, clicking Name again sorts it descending, and
        /// clicking Age then sorts Age ascending and removes Name's glyph. The requested direction
        /// is ignored whenever the column already heads currentSorts.
        /// </summary>
        private void SortColumn(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            if (!AllowColumnSorting)
            {
                return;
            }

            // Definitions are matched with Equals. A definition that is not currently shown as a
            // column makes this a no-op.
            GridListColumn column = ((GridView)View).Columns.Cast<GridListColumn>().FirstOrDefault(c => Equals(c.ColumnDefinition, columnDefinition));
            if (column == null)
            {
                return;
            }

            var header = (GridViewColumnHeader)column.Header;

            if (currentSorts.Count > 0)
            {
                SortDescription description = currentSorts[0];
                if (description.Column.ColumnDefinition == columnDefinition)
                {
                    direction = ReverseDirection(description.Direction);
                }

                currentSorts.Clear();
                RemoveSortGlyph(description.Column);
            }

            currentSorts.Add(new SortDescription(column, direction, header));
            ShowAndRotateSortGlyph(column, direction);
            // A null ItemsSource gives a null view, so only the glyph and currentSorts change.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(ItemsSource);
            var listView = collectionView as ListCollectionView;

            if (ClientSideSorting)
            {
                if (listView != null)
                {
                    // A ListCollectionView sorts with a comparer: from CustomSortProvider if set,
                    // otherwise GridListViewSorter. Other views use SortDescriptions on
                    // BindingPath, and DeferRefresh re-sorts once for all of them.
                    listView.CustomSort = CustomSortProvider != null ? CustomSortProvider.SetupComparer(columnDefinition, direction) : new GridListViewSorter(columnDefinition, direction);
                }
                else if (collectionView != null)
                {
                    using (collectionView.DeferRefresh())
                    {
                        collectionView.SortDescriptions.Clear();
                        foreach (SortDescription description in currentSorts)
                        {
                            collectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription(description.Column.ColumnDefinition.BindingPath, description.Direction));
                        }
                    }
                }
            }
            else if (listView != null)
            {
                // Clears any client comparer so the view shows the source order.
                listView.CustomSort = null;
            }
        }

        /// <summary>
        /// Stops listening while the dialog is open, so edits made in the dialog do not rebuild the
        /// columns repeatedly. On OK the columns are rebuilt once, listening resumes and
        /// RebuildItemsCommand receives the added columns. On cancel only the listening is
        /// restored.
        /// </summary>
        private void EditColumns(object unused)
        {
            ColumnDefinitions.ColumnCollection.CollectionChanged -= ColumnDefinitionCollectionChanged;
            AddRemoveColumnsResultSet result = ColumnDefinitions.ShowAddRemoveDialog();
            if (!result.UserClickedOk)
            {
                ColumnDefinitions.ColumnCollection.CollectionChanged += ColumnDefinitionCollectionChanged;
                return;
            }

            SetupColumns();
            ColumnDefinitions.ColumnCollection.CollectionChanged += ColumnDefinitionCollectionChanged;
            RebuildItemsCommand?.Execute(result.AddedColumns);
        }
    }
}
