/*
 * Flag set of selector kinds in which each value doubles the previous one (FlatList 1, TreeView 2,
 * Suggestion 4, Search 8), so the kinds combine freely.
 */
namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    using System;

    [Flags]
    public enum SelectorTypes
    {
        None = 0,
        FlatList = 1,
        TreeView = FlatList << 1,
        Suggestion = TreeView << 1,
        Search = Suggestion << 1
    }
}
