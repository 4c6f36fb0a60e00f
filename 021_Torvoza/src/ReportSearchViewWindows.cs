using Vulcan;
using Vulcan.VO;
using Project = Torvoza.Galtenix.Classes.Project;

// The report and Excel option windows' search dialogs (014/021 PDFOptionWindow, ExportOptionWindow: new X(this, oProject),
// Show(3), Result, SearchBuilderResult; the starters: new X(new __Usual[] { parent, project })). Their search fields were
// set in the lost VO Init (BuildSearchFields) and nothing in the tree names them: the rows are AbstractSearchViewWindow's.

public class ArticleReportSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    public ArticleReportSearchViewWindow(params __Usual[] args) : base(args) { }
    public ArticleReportSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
    // IVulcanDialog, as 021 RoomDocumentImporterDialog holds it (the starter hands the dialog to VulcanDialogService).
    public virtual System.EventHandler<int> DialogClosingEvent { get; set; }
    public override __Usual EndDialog(params __Usual[] a)
    {
        var nResult = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        DialogClosingEvent?.Invoke(this, (int)nResult);
        return base.EndDialog(nResult);
    }
}

public class RfpReportSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    public RfpReportSearchViewWindow(params __Usual[] args) : base(args) { }
    public RfpReportSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
    // IVulcanDialog, as 021 RoomDocumentImporterDialog holds it (the starter hands the dialog to VulcanDialogService).
    public virtual System.EventHandler<int> DialogClosingEvent { get; set; }
    public override __Usual EndDialog(params __Usual[] a)
    {
        var nResult = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        DialogClosingEvent?.Invoke(this, (int)nResult);
        return base.EndDialog(nResult);
    }
}

public class RoomSurfaceTreatmentReportSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RoomSurfaceTreatmentReportSearchViewWindow(params __Usual[] args) : base(args) { }
    public RoomSurfaceTreatmentReportSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
}

public class ArticleExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public ArticleExcelSearchViewWindow(params __Usual[] args) : base(args) { }
    public ArticleExcelSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
}

public class RfpExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RfpExcelSearchViewWindow(params __Usual[] args) : base(args) { }
    public RfpExcelSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
}

public class RoomSurfaceTreatmentExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RoomSurfaceTreatmentExcelSearchViewWindow(params __Usual[] args) : base(args) { }
    public RoomSurfaceTreatmentExcelSearchViewWindow(Window oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { this.oProject = oProject; }
}
