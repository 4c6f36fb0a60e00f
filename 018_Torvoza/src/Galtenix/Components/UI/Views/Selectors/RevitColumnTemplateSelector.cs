/*
 * Chooses the Revit-data column template by the exact runtime type of the row's data. Instance
 * rows get the no-count template, the listed group types get the full Revit template, and rows
 * with null data get no template.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;

namespace Galtenix.Components.UI.Views.Selectors
{
    public class RevitColumnTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RevitDataTemplate { get; set; }
        public DataTemplate NoRevitDataTemplate { get; set; }
        public DataTemplate RevitDataButNoCount_InstanceTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The map is rebuilt on each call, so later changes to the template properties are
            // picked up.
            Dictionary<Type, DataTemplate> templatesByData = new Dictionary<Type, DataTemplate>()
            {
                { typeof(OtherTypeInstance), RevitDataButNoCount_InstanceTemplate },
                { typeof(LinkedInstance), RevitDataButNoCount_InstanceTemplate },
                { typeof(NotLinkedInstance), RevitDataButNoCount_InstanceTemplate },
                { typeof(RoomGroup), RevitDataTemplate },
                { typeof(ArticleGroup), RevitDataTemplate },
                { typeof(SystemGroup), RevitDataTemplate },
                { typeof(OccurrenceGroup), RevitDataTemplate }
            };

            var row = item as IListViewRow;
            if (row == null || row.Data == null) return null;

            var type = row.Data.GetType();
            // Unlisted types, such as SingleItem or a subclass of a listed type, fall back to
            // NoRevitDataTemplate.
            if (!templatesByData.ContainsKey(type)) return NoRevitDataTemplate;

            return templatesByData[type];
        }
    }
}
