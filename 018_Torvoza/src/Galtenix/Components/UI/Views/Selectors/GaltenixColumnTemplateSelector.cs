using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;

namespace Galtenix.Components.UI.Views.Selectors
{
    /// <summary>
    /// Chooses the template for the Galtenix-data column from the exact runtime type of the row's
    /// data.
    /// </summary>
    public class GaltenixColumnTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GaltenixDataTemplate { get; set; }
        public DataTemplate NoGaltenixDataTemplate { get; set; }
        public DataTemplate NoGaltenixDataInstanceLevelTemplate { get; set; }
        public DataTemplate DisabledDataTemplate { get; set; }
        public DataTemplate HiddenDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The map is rebuilt on each call so it uses the template properties as they are set
            // now. The lookup matches exact types only, so a subclass of a listed type falls
            // through to NoGaltenixDataTemplate.
            Dictionary<Type, DataTemplate> templatesByData = new Dictionary<Type, DataTemplate>()
            {
                { typeof(OtherTypeInstance), HiddenDataTemplate },
                { typeof(LinkedInstance), HiddenDataTemplate },
                { typeof(NotLinkedInstance), NoGaltenixDataInstanceLevelTemplate },
                { typeof(ArticleGroup), GaltenixDataTemplate },
                { typeof(SystemGroup), GaltenixDataTemplate },
                { typeof(RoomGroup), GaltenixDataTemplate },
                { typeof(OccurrenceGroup), GaltenixDataTemplate }
            };

            var row = item as IListViewRow;
            // Items that are not list rows, or rows without data, get no template.
            if (row == null || row.Data == null) return null;

            var type = row.Data.GetType();
            if (!templatesByData.ContainsKey(type)) return NoGaltenixDataTemplate;

            return templatesByData[type];
        }
    }
}
