using System;
using System.Runtime.InteropServices;
using Desktop.Reports.ExcelExport;
using Desktop.Reports.ExcelExport.ViewModels;
using Frontend.Infrastructure.DI;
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
    /// <summary>
    /// VO's Init(oOwner, oProject, oReportWindow) as ReportViewWindow.SelectReport makes the pane of the custom
    /// Excel exports level: its heading and the button that opens the Excel export editor (ShowConfigWindow),
    /// whose closing has the report window reload its exports.
    /// </summary>
  	public ProjectExportLevelDialog(params Vulcan.__Usual[] args) : base(args)
    {
      oProject = (Project)__Usual.ToObject(args[1]);
      oReportWindow = (global::ReportViewWindow)__Usual.ToObject(args[2]);
      oHeading = new FixedText(this, -1, new Point(20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 35), new Dimension(400, 30), Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS"));
      oHeading.OwnerAlignment = 1152u;
      oNewButton = new PushButton(this, -1, new Point(20, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 70), new Dimension(150, 20), "", 65536);
      oNewButton.HyperLabel = new HyperLabel(new __Symbol("SHOWCONFIGWINDOW"), Language.GetLang("LANG_EXCEL_REPORTS"));
      oNewButton.OwnerAlignment = 1152u;
    }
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
      // The WPF Excel-export configuration dialog opens modally with a fixed size of 800 by 600.
      // 009's Excel export editor (the built generation): its factory gives the view its view model.
      var excelExportDialogView = Container.Instance.Get<IExcelExportDialogViewFactory>().Create();
      var viewModel = (ExcelExportDialogViewModel)excelExportDialogView.DataContext;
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
