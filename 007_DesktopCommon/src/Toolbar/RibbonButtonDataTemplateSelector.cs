/*
 * Chooses the ribbon template for a toolbar button view model. The item's exact runtime type is
 * looked up in a map of four types to decision methods. A closed generic type is first replaced by
 * its direct base type. Any type that is not in the map falls back to the plain button decision,
 * which picks a large or small template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.Toolbar
{
    public class RibbonButtonDataTemplateSelector: DataTemplateSelector
    {
        /// <summary>
        /// Keyed by exact type, so a non-generic subclass of a mapped type is not matched through
        /// its base and falls back to the plain button entry.
        /// </summary>
        private readonly Dictionary<Type, Func<ToolbarButtonViewModel, DataTemplate>> templateMapping;
        
        public DataTemplate SmallButtonTemplate { get; set; }
        public DataTemplate LargeButtonTemplate { get; set; }
        public DataTemplate TogglePaneLargeButtonTemplate { get; set; }
        public DataTemplate TogglePaneSmallButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownLargeButtonTemplate { get; set; }
        public DataTemplate ToolbarDropdownReportLargeButtonTemplate { get; set; }

        public DataTemplate LargeRefreshableToolbarButtonTemplate { get; set; }

        public RibbonButtonDataTemplateSelector()
        {
            templateMapping = new Dictionary<Type, Func<ToolbarButtonViewModel, DataTemplate>>
                              {
                                {typeof(ToolbarToggleButtonViewModel), DecideTemplateForTogglePaneButton},
                                {typeof(ToggleRefreshableIconToolbarButtonViewModel), DecideTemplateForTogglePaneButton},
                                {typeof(ToolbarDropdownButtonViewModel), DecideTemplateForDropdownButton},
                                {typeof(ToolbarButtonViewModel), DecideTemplateForToolbarButton}
                              };
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ThrowIfNoItem(item);
            ThrowIfNotToolbarButtonViewModel(item);

            // For example, a generic subclass of ToolbarDropdownButtonViewModel is looked up as
            // ToolbarDropdownButtonViewModel. Only one level up is tried, so if that base is not
            // mapped either, the fallback is used.
            var itemType = item.GetType();
            if (itemType.IsGenericType)
            {
                itemType = itemType.BaseType;
            }

            if (templateMapping.ContainsKey(itemType))
            {
                return templateMapping[itemType].Invoke((ToolbarButtonViewModel)item);
            }
            // Fallback for unmapped types; UseLargeIcon then picks between LargeButtonTemplate and
            // SmallButtonTemplate.
            return templateMapping[typeof(ToolbarButtonViewModel)].Invoke((ToolbarButtonViewModel)item);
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

        /// <summary>
        /// A template property that was never set is returned as null.
        /// </summary>
        private DataTemplate DecideTemplateForToolbarButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            if (toolbarButtonViewModel.UseLargeIcon)
            {
                return LargeButtonTemplate;
            }

            return SmallButtonTemplate;
        }

        private DataTemplate DecideTemplateForTogglePaneButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            // Checked before the toggle type, so a refreshable toggle always gets the large
            // refreshable template, whatever UseLargeIcon says.
            if (toolbarButtonViewModel is  ToggleRefreshableIconToolbarButtonViewModel)
            {
                return LargeRefreshableToolbarButtonTemplate;
            }

            if (toolbarButtonViewModel is ToolbarToggleButtonViewModel)
            {
                if (toolbarButtonViewModel.UseLargeIcon)
                {
                    return TogglePaneLargeButtonTemplate;
                }

                return TogglePaneSmallButtonTemplate;
            }

            // Reached only when a toggle entry in the map points at a type that neither check
            // matches.
            throw  new ArgumentException("Not a toggle pane button");
        }

        /// <summary>
        /// Dropdowns always get a large template; UseLargeIcon is not read, and only IsForReports
        /// picks between the normal and the report template.
        /// </summary>
        private DataTemplate DecideTemplateForDropdownButton(ToolbarButtonViewModel toolbarButtonViewModel)
        {
            var dropdownButton = toolbarButtonViewModel as ToolbarDropdownButtonViewModel;

            if (!(toolbarButtonViewModel is ToolbarDropdownButtonViewModel))
                throw new ArgumentException("Not a dropdown button");

            if (!dropdownButton.IsForReports)
            {
                return ToolbarDropdownLargeButtonTemplate;
            }

            return ToolbarDropdownReportLargeButtonTemplate;
        }
    }
}
