/*
 * Editable column state for a grid: positions, group and texts, an include option and an inclusion
 * flag, plus Reset.
 */
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Frontend.Controls.WPF.GridListView
{
    public interface IGridAttributeDefinition
    {
        int CurrentPosition { get; set; }
        int DefaultPosition { get; set; }
        string GroupName { get; set; }
        string HelpText { get; set; }
        ListViewColumnIncludeOption IncludeOption { get; set; }
        bool IsIncluded { get; set; }
        string Label { get; set; }

        void Reset();
    }
}
