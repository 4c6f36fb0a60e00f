/*
 * Carries the settings for the attribute tree: the item-view factory, a predicate telling which
 * attributes are in use, and the rule for hiding on double-click. The With methods never change
 * the instance they are called on. Each copies the other settings into a new factory and replaces
 * one of them. BuildTreeView passes the settings as they stand to a new view model and builds a
 * fresh tree on every call.
 */
using System;
using System.Collections.Generic;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Builds the attribute picker tree. Each With call returns a factory with that setting, so a
    /// shared factory keeps its own settings.
    /// </summary>
    public class ViewFirstAttributeTreeWidgetFactory : IViewFirstAttributeTreeWidgetFactory
    {
        private readonly ITreeItemViewFactory itemViewFactory;
        private readonly Func<IAttribute, bool> inUseFunc;
        private readonly HideItemsOnDoubleClick hideOnDoubleClickRule;

        /// <summary>
        /// The public start point: no attribute counts as in use, and double-clicking hides
        /// nothing.
        /// </summary>
        public ViewFirstAttributeTreeWidgetFactory(ITreeItemViewFactory itemViewFactory)
            : this(itemViewFactory, attribute => false, HideItemsOnDoubleClick.No)
        {
        }

        private ViewFirstAttributeTreeWidgetFactory(ITreeItemViewFactory itemViewFactory, Func<IAttribute, bool> inUseFunc, HideItemsOnDoubleClick hideOnDoubleClickRule)
        {
            this.itemViewFactory = itemViewFactory;
            this.inUseFunc = inUseFunc;
            this.hideOnDoubleClickRule = hideOnDoubleClickRule;
        }

        public IViewFirstAttributeTreeWidgetFactory WithInUseFunc(Func<IAttribute, bool> inUseFunc)
        {
            // A null predicate becomes "never in use", so the view model always gets a callable
            // function.
            return new ViewFirstAttributeTreeWidgetFactory(itemViewFactory, inUseFunc ?? (attribute => false), hideOnDoubleClickRule);
        }

        public IViewFirstAttributeTreeWidgetFactory WithHideOnDoubleClickRule(HideItemsOnDoubleClick hideOnDoubleClickRule)
        {
            return new ViewFirstAttributeTreeWidgetFactory(itemViewFactory, inUseFunc, hideOnDoubleClickRule);
        }

        /// <summary>
        /// Every call builds a separate view model with its own nodes and hidden set. Two trees
        /// built from one factory do not share visibility.
        /// </summary>
        public IViewFirstAttributeTreeWidgetViewModel BuildTreeView(IEnumerable<IAttributeGroup> availableAttributes)
        {
            return new ViewFirstAttributeTreeWidgetViewModel(availableAttributes, itemViewFactory, inUseFunc, hideOnDoubleClickRule);
        }
    }
}
