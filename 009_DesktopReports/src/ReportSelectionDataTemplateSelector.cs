/*
 * Picks the WPF data template for each node of the report selection tree based on the runtime type
 * of its view model. Level-like nodes share one template, while PDF reports, Excel exports and
 * their favorites each get their own. The five templates are settable properties, so XAML assigns
 * them before the selector is used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ReportViewModels;

namespace Desktop.Reports
{
    public class ReportSelectionDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LevelTemplate { get; set; }

        public DataTemplate PdfTemplate { get; set; }

        public DataTemplate ExcelTemplate { get; set; }

        public DataTemplate PdfFavoriteTemplate { get; set; }

        public DataTemplate ExcelFavoriteTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item == null)
                throw new ArgumentNullException(nameof(item));
            
            // Cases are tested from top to bottom, so an item that matches more than one type gets
            // the first template listed.
            switch(item)
            {
                case BuiltInExcelLevelViewModel _: return LevelTemplate;
                case BuiltInExcelMoreLevelViewModel _: return LevelTemplate;
                case ReportLevelViewModel _: return LevelTemplate;
                case FavoriteLevelViewModel _: return LevelTemplate;
                case RootCustomReportLevelViewModelBase _: return LevelTemplate;
                case PdfReportViewModel _: return PdfTemplate;
                case ExcelExportViewModel _: return ExcelTemplate;
                case PdfFavoriteViewModel _: return PdfFavoriteTemplate;
                case ExcelFavoriteViewModel _: return ExcelFavoriteTemplate;
            }
            // Any type not listed ends here rather than getting a null template.
            throw new NotSupportedException($"Item type {item.GetType().Name} is not supported in this tree");
        }
    }
}
