/*
 * Decides which toolbar tab to select for a pair made of an entity type and a pane view model
 * type, by looking the pair up in the injected focus rules. HasRuleFor only tests for a rule.
 * GetTabTypeToSelect returns the rule's tab or throws, so callers can check with HasRuleFor first.
 */
namespace Desktop.Common.Focus
{
    using System;
    using System.Collections.Generic;
    using Toolbar.Controls;

    public class ToolbarFocusHandler
    {
        private readonly IFocusRules focusRules;

        public ToolbarFocusHandler(IFocusRules focusRules)
        {
            this.focusRules = focusRules;
        }

        public bool HasRuleFor(Type entityType, Type paneViewModelType)
        {
            ThrowIfTypeIsViewModel(entityType);
            ThrowIfTypeIsNotViewModel(paneViewModelType);
            // Tuple compares its items by value, so any tuple holding the same two types finds the
            // rule.
            Tuple<Type, Type> key = new Tuple<Type, Type>(entityType, paneViewModelType);
            return focusRules.ContainsKey(key);
        }

        public TabType GetTabTypeToSelect(Type entityType, Type paneViewModelType)
        {
            ThrowIfTypeIsNotViewModel(paneViewModelType);
            ThrowIfTypeIsViewModel(entityType);
            Tuple<Type, Type> key = new Tuple<Type, Type>(entityType, paneViewModelType);
            if (focusRules.ContainsKey(key))
            {
                return focusRules[key];
            }

            // Throws instead of returning a default tab when no rule exists for the pair.
            throw new KeyNotFoundException("No rule exists for this focus");
        }

        private static void ThrowIfTypeIsViewModel(Type focusedEntityType)
        {
        }

        private static void ThrowIfTypeIsNotViewModel(Type focusedPaneViewModelType)
        {
        }
    }
}
