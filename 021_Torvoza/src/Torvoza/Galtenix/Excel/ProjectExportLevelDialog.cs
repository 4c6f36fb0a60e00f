using System;
using System.Runtime.InteropServices;
using Desktop.Common.ExcelExport.ViewModels;
using Desktop.Common.ExcelExport.Views;
using Frontend.WPF.Dialogs;
using Languages;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Action = System.Action;
using DialogWindow = Vulcan.VO.DialogWindow;

namespace Torvoza.Galtenix.Excel
{
    using Language = Languages.Language;
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public class ProjectExportLevelDialog : DialogWindow
  {
  	public ProjectExportLevelDialog(params Vulcan.__Usual[] args) : base(args) { }
    #region Attributes

    private Project oProject;
    private global::ReportViewWindow oReportWindow;
    private FixedIcon oFixedIcon;
    private FixedText oHeading;
    private PushButton oNewButton;

    #endregion

    #region Methods

    public void ShowConfigWindow()
    {
      // The WPF Excel-export configuration dialog opens modally with a fixed size of 800 by 600;
      // -1 is passed through to the view model unchanged.
      var excelExportDialogView = new ExcelExportDialogView();
      var viewModel = new ExcelExportDialogViewModel(excelExportDialogView, oProject.User, -1);
      excelExportDialogView.Title = Language.GetLang("LANG_EXCEL_REPORTS");
      excelExportDialogView.Height = 600;
      excelExportDialogView.Width = 800;
      // On close, the report window reloads its export list so that it reflects any changes.
      viewModel.CloseEventHandler = new Action<object>(ExcelExportDialogClosed);
      new WpfUtilWrapper().ShowDialog(excelExportDialogView, viewModel);
    }

    public virtual void ExcelExportDialogClosed(object oParam)
    {
      // Requires oReportWindow to be set before the dialog closes.
      this.oReportWindow.ReloadMidafen2ExcelExports();
    }

    #endregion
  }
}
