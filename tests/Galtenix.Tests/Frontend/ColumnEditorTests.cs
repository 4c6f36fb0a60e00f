/*
 * Drives the column editor view model through its commands on three test columns. It checks both
 * the ordered list the editor reports and the positions and flags it writes back onto each
 * definition.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.GridListView;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The legacy Excel export's column page (014/021 ExcelExportGridListViewDialog): the export
    // attributes are edited in place, and the included ones are read back in their order.
    public class ColumnEditorTests
    {
        /// <summary>
        /// Minimal definition whose Reset restores the inclusion and position given to the
        /// constructor, which the reset step below expects.
        /// </summary>
        private sealed class Column : IGridAttributeDefinition
        {
            private readonly bool includedByDefault;

            public Column(string label, ListViewColumnIncludeOption option, bool included, int position)
            {
                Label = label;
                IncludeOption = option;
                IsIncluded = includedByDefault = included;
                CurrentPosition = DefaultPosition = position;
            }

            public int CurrentPosition { get; set; }
            public int DefaultPosition { get; set; }
            public string GroupName { get; set; }
            public string HelpText { get; set; }
            public ListViewColumnIncludeOption IncludeOption { get; set; }
            public bool IsIncluded { get; set; }
            public string Label { get; set; }

            public void Reset()
            {
                IsIncluded = includedByDefault;
                CurrentPosition = DefaultPosition;
            }
        }

        /// <summary>
        /// The editor wraps each definition; this unwraps them into labels, in the editor's order.
        /// </summary>
        private static string[] Included(GridListViewColumnEditorViewModel editor) =>
            editor.IncludedColumnDefinitionsOrdered.Select(c => ((GridListViewAttributeDefinition)c).Definition.Label).ToArray();

        [Fact]
        public void Columns_are_included_at_the_end_moved_excluded_and_reset()
        {
            var number = new Column("Number", ListViewColumnIncludeOption.MANDATORY, true, 2);
            var name = new Column("Name", ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON, true, 1);
            var price = new Column("Price", ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, false, 3);
            var editor = new GridListViewColumnEditorViewModel(new List<IGridAttributeDefinition> { number, name, price });

            // Included columns are ordered by position, not by list order, so Name (1) comes
            // before Number (2). The available list holds all three, included or not.
            Assert.Equal(new[] { "Name", "Number" }, Included(editor));
            Assert.Equal(3, editor.AvailableColumnDefinitions.Count);

            editor.SelectedAvailableColumn = (GridListViewAttributeDefinition)editor.AvailableColumnDefinitions[2];
            // Including appends the column at the next position, 3, and leaves it selected, which
            // is why the move that follows moves Price.
            editor.IncludeCommand.Execute(null);
            Assert.Equal(new[] { "Name", "Number", "Price" }, Included(editor));
            Assert.True(price.IsIncluded);
            Assert.Equal(3, price.CurrentPosition);
            Assert.False(editor.IncludeCommand.CanExecute(null));

            editor.MoveUpCommand.Execute(null);
            Assert.Equal(new[] { "Name", "Price", "Number" }, Included(editor));
            // Moving up swaps positions with the neighbour: Price takes 2 and Number takes 3.
            Assert.Equal(new[] { 1, 3, 2 }, new[] { name.CurrentPosition, number.CurrentPosition, price.CurrentPosition });

            // An always-included column can't be taken out; the others can.
            editor.SelectedIncludedColumn = editor.IncludedColumns.Single(c => c.Definition == number);
            Assert.False(editor.ExcludeCommand.CanExecute(null));
            // Number is now last, so it can't move down either.
            Assert.False(editor.MoveDownCommand.CanExecute(null));
            editor.SelectedIncludedColumn = editor.IncludedColumns.Single(c => c.Definition == name);
            editor.ExcludeCommand.Execute(null);
            Assert.Equal(new[] { "Price", "Number" }, Included(editor));
            Assert.False(name.IsIncluded);

            // Reset returns every column to its default inclusion and position, undoing both the
            // include and the exclude.
            editor.ResetCommand.Execute(null);
            Assert.Equal(new[] { "Name", "Number" }, Included(editor));
            Assert.False(price.IsIncluded);
        }
    }
}
