/*
 * A template view that turns three button clicks into weak events. The first click handler lets
 * the user pick one Excel file, reads it fully into bytes and fires ChangeTemplate with them. The
 * other two fire ClearTemplate and OpenTemplate without data. Errors while choosing or reading the
 * file are shown in a message box rather than propagated.
 */
namespace Desktop.Common.ExcelExport.Views
{
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Frontend.WPF.View;
using Infrastructure.Notification;
using Languages;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

/// <summary>
/// Interaction logic for ExcelExportDetailView.xaml
/// </summary>
public partial class ExcelExportDetailView : UserControl, IView
{
    public WeakEvent<byte[]> ChangeTemplate { get; set; } = new WeakEvent<byte[]>();
    public WeakEvent ClearTemplate { get; set; } = new WeakEvent();
    public WeakEvent OpenTemplate { get; set; } = new WeakEvent();
    public ExcelExportDetailView() => this.InitializeComponent();

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        try
        {
            // The WinForms dialog is disposed after use; its filter limits the choice to the
            // listed Excel extensions, one file at a time.
            using(var ofd = new System.Windows.Forms.OpenFileDialog())
            {
                ofd.Filter = "Excel files|*.xls;*.xlsx;*.xlsm;*.xlsb";
                ofd.Multiselect = false;

                // Cancelling fires nothing; on OK, listeners receive the file's bytes, not its
                // path.
                if(ofd.ShowDialog() == DialogResult.OK)
                {
                    var data = File.ReadAllBytes(ofd.FileName);
                    this.ChangeTemplate.Fire(data);
                }
            }

        }
        catch (Exception ex)
        {
            // Catches any exception from showing the dialog or reading the file and shows its
            // message.
            MessageBox.Show(ex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void Button_Click_2(object sender, RoutedEventArgs e)
    {
        this.ClearTemplate.Fire();
    }

    private void Button_Click_3(object sender, RoutedEventArgs e)
    {
        this.OpenTemplate.Fire();
    }
}
}
