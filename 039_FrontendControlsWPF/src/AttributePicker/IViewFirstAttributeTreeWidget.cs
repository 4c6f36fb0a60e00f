using System;
using System.Collections.Generic;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.AttributePicker
{
    public enum HideItemsOnDoubleClick
    {
        Yes,
        No,

        // The names the export column picker uses for the same two rules.
        Always = Yes,
        Never = No
    }

    /// <summary>
    /// Fluent builder: the With methods return a factory, so settings are chained before
    /// BuildTreeView.
    /// </summary>
    public interface IViewFirstAttributeTreeWidgetFactory
    {
        IViewFirstAttributeTreeWidgetFactory WithInUseFunc(Func<IAttribute, bool> inUseFunc);
        IViewFirstAttributeTreeWidgetFactory WithHideOnDoubleClickRule(HideItemsOnDoubleClick hideOnDoubleClickRule);
        IViewFirstAttributeTreeWidgetViewModel BuildTreeView(IEnumerable<IAttributeGroup> availableAttributes);
    }

    /// <summary>
    /// Tree of attribute groups offering selection, double-click events and hiding of items by
    /// string id.
    /// </summary>
    public interface IViewFirstAttributeTreeWidgetViewModel
    {
        WeakEvent<AttributePickerItemContainer> ItemDoubleClicked { get; set; }
        WeakEvent<IEnumerable<object>> SelectionChanged { get; set; }
        IEnumerable<object> Selection { get; }
        IEnumerable<ITreeItemViewModel> AllItems { get; }
        IEnumerable<IAttributeDescriptor> GetAvilableAttributes();
        /// <summary>
        /// Offers the attribute again; with makeSelected it is selected and its parent nodes are
        /// expanded so it is visible.
        /// </summary>
        void ShowTreeViewItemFor(string stringId, bool makeSelected);
        void HideOnly(IEnumerable<string> stringIds);
        void HideTreeViewItemsFor(IEnumerable<string> stringIds);
        void HideTreeViewitemFor(string stringId);
        void HideFromAvailableAttributesList(IEnumerable<AttributePickerItemContainer> containers);
        bool IsVisible(IAttribute attribute);
        void ForceClearSelection();
    }
}
