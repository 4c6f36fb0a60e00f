/*
 * Chooses the preview cell template: single items never show an image, groups follow their
 * SupportsImages flag, and any other data gets no template.
 */
using System.Windows;
using System.Windows.Controls;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;

namespace Galtenix.Components.UI.Views.Selectors
{
    public class PreviewColumnTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TemplateWithImage { get; set; }
        public DataTemplate TemplateWithoutImage { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var row = item as IListViewRow;
            if (row == null || row.Data == null) return null;

            var singleItem = row.Data as SingleItem;
            if (singleItem != null) return TemplateWithoutImage;

            // The as cast also matches subclasses, so ArticleGroup rows from modelled-only or
            // linked groups, which set SupportsImages, get TemplateWithImage.
            var group = row.Data as Group;
            if (group == null) return null;

            return group.SupportsImages ? TemplateWithImage : TemplateWithoutImage;
        }
    }
}
