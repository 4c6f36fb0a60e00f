using Vulcan;
using Vulcan.VO;
using Project = Torvoza.Galtenix.Classes.Project;

// The report and Excel option windows' search dialogs (014/021 PDFOptionWindow, ExportOptionWindow: new X(this, oProject),
// Show(3), Result, SearchBuilderResult; the starters: new X(new __Usual[] { parent, project })). Their search fields were
// set in the lost VO Init (BuildSearchFields) and nothing in the tree names them: the rows are AbstractSearchViewWindow's.
// Their saved searches and kind are the article manager's (article windows) or the room manager's (RFP and surface
// treatment windows).

// The two search windows the report starters hand to VulcanDialogService as IVulcanDialog (as 021
// RoomDocumentImporterDialog does): closing raises the window's DialogClosingEvent with the result.
public abstract class ReportSearchViewWindowBase : Vo.ProjectLibrary.AbstractSearchViewWindow, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    protected ReportSearchViewWindowBase(params __Usual[] args) : base(args) { }
    protected ReportSearchViewWindowBase(Window oOwner, __Usual oProject) : base(oOwner, oProject) { }
    public override __Usual EndDialog(params __Usual[] a)
    {
        var nResult = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
        DialogClosingEvent?.Invoke(this, (int)nResult);
        return base.EndDialog(nResult);
    }
}

public class ArticleReportSearchViewWindow : ReportSearchViewWindowBase
{
    public ArticleReportSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.ArticleManager; }
    public ArticleReportSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class RfpReportSearchViewWindow : ReportSearchViewWindowBase
{
    public RfpReportSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.RoomManager; }
    public RfpReportSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class RoomSurfaceTreatmentReportSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RoomSurfaceTreatmentReportSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.RoomManager; }
    public RoomSurfaceTreatmentReportSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class ArticleExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public ArticleExcelSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.ArticleManager; }
    public ArticleExcelSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class RfpExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RfpExcelSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.RoomManager; }
    public RfpExcelSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class RoomSurfaceTreatmentExcelSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow
{
    public RoomSurfaceTreatmentExcelSearchViewWindow(params __Usual[] args) : base(args) { oManager = this.oProject.RoomManager; }
    public RoomSurfaceTreatmentExcelSearchViewWindow(Window oOwner, Project oProject) : this(oOwner, __Usual.op_Implicit(oProject)) { }
}
