/*
 * Picks the WPF data template for a ribbon toolbar button view model by looking up the item's
 * runtime type in a table of decider functions. SelectTemplate checks the item first, then
 * replaces a generic type with its base type. When the type has no entry, it falls back to the
 * plain toolbar-button decider. Each decider returns one of the template properties, mostly chosen
 * by the view model's UseLargeIcon flag. An unset template property is null, so a decider that
 * picks it returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Toolbar.Controls;

namespace Galtenix.Client.Toolbar
{
    internal class RibbonButtonDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keyed by exact runtime type. A subclass without its own entry does not inherit its
        /// parent's decider; it falls through to the ToolbarButtonViewModel entry, so it gets
        /// SmallButtonTemplate or LargeButtonTemplate.
        /// </summary>
        private readonly Dictionary<Type, Func<ToolbarButtonViewModel, DataTemplate>> templateMapping;

        public RibbonButtonDataTemplateSelector()
        {
            // The split-button lambdas ignore the view model and read their template property each
            // time they run. A template assigned after construction, for example from XAML, is
            // therefore still picked up.
            templateMapping = new Dictionary<Type, Func<ToolbarButtonViewModel, DataTemplate>>
                {
                    {typeof (ToolbarToggleButtonViewModel), DecideTemplateForTogglePaneButton},
                    {typeof (ToggleRefreshableIconToolbarButtonViewModel), DecideTemplateForTogglePaneButton},
                    {typeof (SplitButtonViewModel), _ => SplitButtonTemplate},
                    {typeof (ToolbarDropdownSplitButtonViewModel), _ => ToolbarDropdownSplitButtonTemplate},
                    {typeof (ToolbarDropdownButtonViewModel), DecideTemplateForDropdownButton},
                    {typeof (ToolbarDropdownButtonWithCheckBoxGroupViewModel), DecideTemplateForDropdownButton},
                    {typeof (ToolbarDropdownButtonWithTwoLevelsViewModel), DecideTemplateForDropdownButton},
                    {typeof (ToolbarButtonViewModel), DecideTemplateForToolbarButton}
                };
        }

        public DataTemplate SmallButtonTemplate { get; set; }
        public DataTemplate LargeButtonTemplate { get; set; }
        public DataTemplate SplitButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownSplitButtonTemplate { get; set; }
        public DataTemplate TogglePaneLargeButtonTemplate { get; set; }
        public DataTemplate TogglePaneSmallButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownSmallButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownLargeButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownLargeButtonWithCheckBoxGroupTemplate { get; set; }
        public DataTemplate ToolbarDropdownLargeButtonWithTwoLevelsTemplate { get; set; }
        public DataTemplate LargeRefreshableToolbarButtonTemplate { get; set; }
        public DataTemplate SmallRefreshableToolbarButtonTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The null check has to run first: null also fails the "is" test, so without it a null
            // item would raise NotSupportedException instead of ArgumentNullException.
            ThrowIfNoItem(item);
            ThrowIfNotToolbarButtonViewModel(item);

            Type itemType = item.GetType();
            // Only one level is stepped: a closed generic whose direct base is
            // SplitButtonViewModel is looked up as SplitButtonViewModel. A generic two levels down
            // reaches the fallback instead.
            if (itemType.IsGenericType)
            {
                itemType = itemType.BaseType;
            }

            if (templateMapping.ContainsKey(itemType))
            {
                return templateMapping[itemType].Invoke((ToolbarButtonViewModel) item);
            }
            // Fallback for unmapped types: the view model gets the small or large plain button
            // template.
            return templateMapping[typeof (ToolbarButtonViewModel)].Invoke((ToolbarButtonViewModel) item);
        }

        private static void ThrowIfNotToolbarButtonViewModel(object item)
        {
            if (!(item is ToolbarButtonViewModel))
            {
                throw new NotSupportedException("This type of object isn't supported");
            }
        }

        private static void ThrowIfNoItem(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
        }

        private DataTemplate DecideTemplateForToolbarButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            return !toolbarButtonViewModel.UseLargeIcon ? SmallButtonTemplate : LargeButtonTemplate;
        }

        private DataTemplate DecideTemplateForTogglePaneButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            // Checked before the toggle type, so a view model matching both gets the refreshable
            // templates.
            if (toolbarButtonViewModel is ToggleRefreshableIconToolbarButtonViewModel)
            {
                return !toolbarButtonViewModel.UseLargeIcon ? SmallRefreshableToolbarButtonTemplate : LargeRefreshableToolbarButtonTemplate;
            }

            if (toolbarButtonViewModel is ToolbarToggleButtonViewModel)
            {
                return !toolbarButtonViewModel.UseLargeIcon ? TogglePaneSmallButtonTemplate : TogglePaneLargeButtonTemplate;
            }
            // Reached only for a view model of neither toggle type.
            throw new ArgumentException("Not a toggle pane button");
        }

        private DataTemplate DecideTemplateForDropdownButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            var toolbarDropdownButtonViewModel = toolbarButtonViewModel as ToolbarDropdownButtonViewModel;

            if (toolbarDropdownButtonViewModel == null)
            {
                throw new ArgumentException("Not a dropdown button");
            }

            // The check-box-group and two-level variants always get their large template;
            // UseLargeIcon is not consulted for them.
            if (toolbarDropdownButtonViewModel is ToolbarDropdownButtonWithCheckBoxGroupViewModel)
            {
                return ToolbarDropdownLargeButtonWithCheckBoxGroupTemplate;
            }

            if (toolbarDropdownButtonViewModel is ToolbarDropdownButtonWithTwoLevelsViewModel)
            {
                return ToolbarDropdownLargeButtonWithTwoLevelsTemplate;
            }

            // A plain dropdown follows UseLargeIcon: false gives the small template, true gives
            // the large one.
            return !toolbarDropdownButtonViewModel.UseLargeIcon ? ToolbarDropdownSmallButtonTemplate : ToolbarDropdownLargeButtonTemplate;
        }
    }
}
