using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Frontend.WPF.View;
using Integration.IFCImport.Systems.ViewModel;

namespace Integration.IFCImport.Systems.View
{
    /// <summary>
    /// The systems import: the configuration and file at the top, the systems and components found
    /// in the model on the left (indented by level), the selected element's properties on the right.
    /// </summary>
    public partial class MidafenImportView : UserControl, IView
    {
        public MidafenImportView()
        {
            Resources["BooleanToVisibility"] = new BooleanToVisibilityConverter();
            Resources["LevelIndent"] = new LevelIndentConverter();
            InitializeComponent();
            openButton.Content = Languages.Language.GetLang("LANG_OPEN");
            configurationButton.Content = Languages.Language.GetLang("LANG_CONFIGURATION");
            importButton.Content = Languages.Language.GetLang("LANG_IMPORT");
        }

        // The preview list's selection is the systems list's selection (the viewer and the
        // properties follow it).
        private void OnPreviewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The import view model is read by its SystemListViewModel property, so the view does
            // not depend on the view model's other members.
            if (DataContext?.GetType().GetProperty("SystemListViewModel")?.GetValue(DataContext) is SystemsPreviewViewModel systems)
            {
                var selected = systems.SelectedPreviewElements;
                foreach (var removed in e.RemovedItems.OfType<PreviewElementViewModel>()) selected.Remove(removed);
                foreach (var added in e.AddedItems.OfType<PreviewElementViewModel>()) selected.Add(added);
            }
        }

        private sealed class LevelIndentConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new Thickness((value is int level ? level : 0) * 16, 0, 0, 0);

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
