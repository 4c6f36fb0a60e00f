/*
 * Progress dialog window whose Cancel event fires both on its button click and when the window
 * closes, so closing counts as cancelling; it does not save its size.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.ExcelExport
{
  public partial class ExcelExportProgressDialogView : DialogWindow, IView
  {
    public WeakEvent Cancel = new WeakEvent();

    public ExcelExportProgressDialogView(Window owner)
    : base(owner)
    {
      InitializeComponent();

      SaveSize = false;
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
      Cancel.Fire();
    }

    private void ExcelExportProgressDialogView_OnClosed(object sender, System.EventArgs e)
    {
      Cancel.Fire();
    }
  }
}
