/*
 * User control that reports template actions upward instead of acting on them. Picking a file
 * raises ChangeTemplate with the file's bytes, and two other buttons raise ClearTemplate and
 * OpenTemplate. Through IView it exposes only a data context setter and its dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;

namespace SYVARO.ExcelExport.Views
{
    /// <summary>
    /// Interaction logic for ExcelExportDetailView.xaml
    /// </summary>
    public partial class ExcelExportDetailView : UserControl, IView
    {
        public WeakEvent<byte[]> ChangeTemplate = new WeakEvent<byte[]>();
        public WeakEvent ClearTemplate = new WeakEvent();
        public WeakEvent OpenTemplate = new WeakEvent();

        public ExcelExportDetailView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var filedialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "Excel files|*.xls;*.xlsx;*.xlsm;*.xlsb",
                    Multiselect = false
                };

                // A cancelled dialog returns here, so ChangeTemplate fires only after a file was
                // chosen and read.
                if (filedialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                // Loads the whole file into memory before firing; a read failure drops into the
                // catch and is shown instead of propagating.
                var binaryContent = File.ReadAllBytes(filedialog.FileName);
                ChangeTemplate.Fire(binaryContent);
            }
            catch (Exception ex)
            {
                // Also catches exceptions thrown by ChangeTemplate subscribers; the message
                // appears under a title looked up by key.
                MessageBox.Show(ex.Message, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            ClearTemplate.Fire();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            OpenTemplate.Fire();
        }
    }
}
