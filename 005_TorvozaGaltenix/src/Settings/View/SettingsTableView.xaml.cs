/*
 * Builds a display-only list of settings rows from a SettingsTable. FromMapping adds one grid
 * column per mapping column. Each header shows the translated label and an optional help tooltip.
 * Each cell is bound by position into the row's Values, or into ValuesToBool for Boolean columns.
 * A double-click or Return raises DoubleClick and Delete raises Delete, so subscribers decide what
 * happens. ResetFocus puts keyboard focus back on the selected row.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.View;
using Languages;
using Torvoza.Galtenix.Settings.Model;
using PGK.Extensions;

namespace Torvoza.Galtenix.Settings.View
{
    using Language = Languages.Language;
    /// <summary>
    /// Interaction logic for SettingsTableView.xaml
    /// </summary>
    public partial class SettingsTableView: UserControl, IView
    {
        public SettingsTableView()
        {
            InitializeComponent();
        }
        public event Action DoubleClick;
        public event Action  Delete;

        public static SettingsTableView FromMapping(SettingsTable mapping)
        {
            var view = new SettingsTableView();
            // The loop index becomes the binding index, so the order of columns in the mapping
            // must match the order of each row's values.
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                view.tableGrid.Columns.Add(view.GetColumnFor(mapping.Columns.ElementAt(i), i));
            }
            return view;
        }

        public GridViewColumn GetColumnFor(ISettingsColumn column, int index)
        {
            var viewColumn = new GridViewColumn();
            const string space = "  ";
            // With a width of NaN, the column sizes itself to its content.
            viewColumn.Width = double.NaN;

            var tile = new TextBlock();
            tile.Text = space + Languages.Language.GetLang(column.ColumnLabel) + space;

            if (!string.IsNullOrWhiteSpace(column.HelpText))
            {
                string help;
                // Help text is tried as a language key first; if no translation exists, the raw
                // text is shown.
                if (Languages.Language.TryGetLang(column.HelpText, out help))
                    tile.ToolTip = help;
                else
                    tile.ToolTip = column.HelpText;
            }

            viewColumn.Header = tile;
            var template = new DataTemplate();

            FrameworkElementFactory textBlockFactory;
            if (column.DataType != System.Data.DbType.Boolean)
            {
                textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
                // This binds to the row item's indexer; for example, index 2 gives the path
                // Values[2].
                textBlockFactory.SetBinding(TextBlock.TextProperty, new Binding("Values[" + index + "]"));
            }
            else
            {
                textBlockFactory = new FrameworkElementFactory(typeof(CheckBox));
                textBlockFactory.SetBinding(CheckBox.IsCheckedProperty, new Binding("ValuesToBool[" + index + "]"));
                // The check box is disabled so it only shows the value and cannot be toggled in
                // the grid.
                textBlockFactory.SetValue(IsEnabledProperty, false);
            }
            template.VisualTree = textBlockFactory;
            viewColumn.CellTemplate = template; // this is where the template is inserted into the column
            return viewColumn;
        }

        public void ResetFocus()
        {
            try
            {
                // The container is null when nothing is selected or no row container has been
                // generated; any exception from the lookup or the cast is caught and ignored.
                Keyboard.Focus((ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex));
            }
            catch
            { }

        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoubleClick.Invoke();
        }


        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return raises the same DoubleClick event as a mouse double-click.
            if (e.Key == Key.Return) DoubleClick.Invoke();
            if (e.Key == Key.Delete) Delete.Invoke();
        }
    }
}
