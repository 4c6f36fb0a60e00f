/*
 * Decides which ribbon tab to select when an entity type has focus inside a given pane view model
 * type. It does this by looking up the (entity type, pane type) pair in the injected IFocusRules.
 * Callers can test with HasRuleFor before calling GetTabTypeToSelect, which throws when the pair
 * has no rule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Desktop.Common.Focus;
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.ViewModel;

namespace Galtenix.Client.Toolbar
{
    internal class ToolbarFocusHandler
    {
        private readonly IFocusRules focusRules;

        public ToolbarFocusHandler(IFocusRules focusRules)
        {
            this.focusRules = focusRules;
        }

        public bool HasRuleFor(Type entityType, Type paneViewModelType)
        {
            // Tuple compares by its components, so a new tuple built here matches a stored key
            // with the same two types. The types are used as given, with no base-type fallback.
            var rule = new Tuple<Type, Type>(entityType, paneViewModelType);
            return focusRules.ContainsKey(rule);
        }

        public TabType GetTabTypeToSelect(Type entityType, Type paneViewModelType)
        {
            var rule = new Tuple<Type, Type>(entityType, paneViewModelType);
            if (focusRules.ContainsKey(rule))
            {
                return focusRules[rule];
            }
            throw new KeyNotFoundException("No rule exists for this focus");
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ThrowIfTypeIsViewModel(Type focusedEntityType)
        {
            if (focusedEntityType == null)
            {
                return;
            }

            // Null passes. The check throws for ViewModelBase itself, for its subclasses, and for
            // any type ViewModelBase derives from or implements, including object.
            if (focusedEntityType.IsAssignableFrom(typeof (ViewModelBase)) || focusedEntityType.IsSubclassOf(typeof (ViewModelBase)))
            {
                throw new ArgumentException("This parameter needs to be a DBItem");
            }
        }

        [Conditional("DEBUG")]
        private static void ThrowIfTypeIsNotViewModel(Type focusedPaneViewModelType)
        {
            if (focusedPaneViewModelType == null)
            {
                return;
            }

            // Null passes. Any type that is not PropertyChangedImpl, a subclass of it, or one of
            // its own base types or interfaces throws.
            if (!focusedPaneViewModelType.IsAssignableFrom(typeof (PropertyChangedImpl)) && !focusedPaneViewModelType.IsSubclassOf(typeof (PropertyChangedImpl)))
            {
                throw new ArgumentException("This parameter needs to be a ViewModel");
            }
        }
    }
}
