/*
 * Builds and starts reports in three ways. It can build a report-server URL from the project's
 * connection, user and culture and open it with the shell. It can pass options read from a flag
 * window to the container's IReportGenerator. It can also load the report row and start the option
 * dialog. The public RunReport and RunReportShowDialog overloads only fill in defaults and hand
 * off to the private DoRunReport and DoRunReportShowDialog. Saved specification reports are listed
 * from report_saved by a one-letter type.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using VulcanVOSystemClasses;
using Library;
using Vo.Library;
using Desktop.Common.Reports;
using Vo.ProjectLibrary;
using Frontend.Infrastructure.DI;
using Infrastructure.Framework.Execution;
using ReportOptionDialogStarter = Torvoza.Galtenix.Reports.ReportOptionDialogStarter;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class JrxmlReportManager : ReportManager
{
	public JrxmlReportManager(params Vulcan.__Usual[] args) : base(args) { }
    [ClipperCallingConvention(new string[]
    {

    })]
    public virtual __Array getSavedArticleSpecificationReports(params __Usual[] a)
    {
        // Clipper-convention entry point; its arguments are ignored and the list is fixed to type
        // A.
        var _result = GetSavedSpecificationReports("A");
        return _result;
    }

    public virtual bool RunReport(int nReportID, string cExtraOptions)
    {
        return this.DoRunReport(nReportID, cExtraOptions);
    }

    public virtual bool RunReport(int nReportID, DynamicFlagWindow oDynFlagWin)
    {
        bool _result = false;
        // An empty option dictionary means there is nothing to run, so no generator is resolved
        // and false is returned.
        var reportOptions = ExtractOptionsFromFlagWindow2(oDynFlagWin);
        if (reportOptions.Count == 0)
        {
            _result = false;
        }
        else
        {
            IContainerGet cont = Container.Instance;
            var generator = cont.Get<IReportGenerator>();

            // With an xsl-template option the third argument is always false; otherwise it is true
            // only while key 16 is held, because GetKeyState sets the high bit of its short result
            // for a pressed key, making it negative.
            if(reportOptions.ContainsKey("xsl-template"))
            {
                generator.Generate(nReportID, reportOptions, false);
            }
            else
            {
                generator.Generate(nReportID, reportOptions, VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0);
            }
            // True only says generation was requested; nothing checks what Generate itself
            // achieved.
            _result = true;
        }
        return _result;
    }

    [ClipperCallingConvention(new string[]
    {

    })]
    public virtual __Array getSavedRFPSpecificationReports(params __Usual[] a)
    {
        var _result = GetSavedSpecificationReports("R");
        return _result;
    }

    [ClipperCallingConvention(new string[]
    {

    })]
    public virtual __Array getSavedRoomSurfaceTreatmentSpecificationReports(params __Usual[] a)
    {
        var _result = GetSavedSpecificationReports("S");
        return _result;
    }

    /// <summary>
    /// Rows match when type equals cPrefix (A, R or S from the wrappers) and username is NULL or
    /// the current user, so shared and personal saved reports both appear, sorted by name.
    /// </summary>
    public virtual __Array GetSavedSpecificationReports(string cPrefix)
    {
        __Array _result;
        SQLQuery qReports;
        __Array arrReports = new __Array(new __Usual[0]);
        cSQLConnection conn = this.oProject.Connection;
        string sql = "SELECT * FROM report_saved WHERE type=? AND (username IS NULL OR username = ?) ORDER BY name";
        qReports = new SQLQuery(conn, sql, new __Array(new __Usual[]
        {
            cPrefix,
            this.oProject.User.UserName
        }));
        // On a failed query the message goes through QOut and an empty array comes back, never
        // null, so callers can always iterate the result.
        if (!qReports.Success)
        {
            VulcanRTFuncs.Functions.QOut("Unable to get saved report data");
            _result = arrReports;
        }
        else
        {
            while (qReports.EOF == false)
            {
                // Each row becomes a SavedReport built from its id and then filled from the
                // query's current row; Skip(1) moves on until EOF.
                var oReport = new SavedReport((int)qReports.FieldGetByName("id"), this.oProject);
                oReport.Load(qReports);
                VulcanRTFuncs.Functions.AAdd(arrReports, __Usual.op_Implicit(oReport));
                qReports.Skip(1);
            }
            qReports.Close();
            _result = arrReports;
        }
        return _result;
    }

    public virtual bool RunReportShowDialog(int nReportID, string cExtraOptions)
    {
        bool _result = this.DoRunReportShowDialog(nReportID,
            string.Empty, string.Empty, string.Empty, cExtraOptions);
        return _result;
    }

    public virtual bool RunReportShowDialog(int nReportID, string cSetMethodResultType, string cResText, string cResValue)
    {
        bool _result = this.DoRunReportShowDialog(nReportID,
            cSetMethodResultType, cResText, cResValue, string.Empty);
        return _result;
    }

    public virtual bool RunReportShowDialog(int nReportID, string cSetMethodResultType, string cResText, string cResValue, string cExtraOptions)
    {
        bool _result = this.DoRunReportShowDialog(nReportID,
            cSetMethodResultType, cResText, cResValue, cExtraOptions);
        return _result;
    }

    public virtual bool RunReportShowDialog(int nReportID)
    {
        bool _result = this.DoRunReportShowDialog(nReportID,
            string.Empty, string.Empty, string.Empty, string.Empty);
        return _result;
    }

    /// <summary>
    /// Only IDs 4, 5, 28, 7, 21 and 25 get a chooser method name; any other ID passes an empty
    /// name. The room's function number is used as both result text and value, and a null
    /// oLimitRoom throws NullReferenceException.
    /// </summary>
    public virtual bool RunReportShowDialog(int nReportID, AbstractRoom oLimitRoom)
    {
        bool _result = false;
        string cMethodName = "";
        if (nReportID == 4)
        {
            cMethodName = ("ChooseRoomItemWithRFPFuncNos");
        }
        else if (nReportID == 5)
        {
            cMethodName = ("ChooseStandardRooms");
        }
        else if (nReportID == 28)
        {
            cMethodName = ("ChooseRFPStandardRooms");
        }
        else if (nReportID == 7)
        {
            cMethodName = ("ChooseRoomItemWithEquipmentFuncNos");
        }
        else if (nReportID == 21)
        {
            cMethodName = ("ChooseStandardRooms");
        }
        else if (nReportID == 25)
        {
            cMethodName = ("ChooseEquipmentStandardRooms");
        }
        _result = this.DoRunReportShowDialog(nReportID, cMethodName, oLimitRoom.RoomFunctionNumber, oLimitRoom.RoomFunctionNumber, string.Empty);
        return _result;
    }

    public virtual bool RunReportArticleShowDialog(int nReportID, Article oArticle)
    {
        return this.DoRunReportShowDialog(nReportID, "ChooseArticleItems", oArticle.ArticleNumber, oArticle.ArticleNumber, string.Empty);
    }
    private bool DoRunReportShowDialog(int nReportID, string cSetMethodResultType, string cResText, string cResValue, string cExtraOptions)
    {
        bool _result = false;
        // The report row comes with the creator's full name from users; if the query fails the
        // dialog is never started and false is returned.
        SQLQuery qReport = new SQLQuery(this.oProject.Connection, "SELECT report.*, users.first_name || ' ' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new __Array(
            new __Usual[]
            {
                nReportID
            }), false);
        if (!qReport.Success)
        {
            qReport.Close();
            _result = false;
        }
        else
        {
            Report oReport = new Report(nReportID, (string)qReport.FieldGetByName("name"), this.oProject);
            oReport.Load(qReport);
            qReport.Close();
            ReportOptionDialogStarter reportOptionStarter = new ReportOptionDialogStarter();
            reportOptionStarter.Start(this.oProject, this, oReport, cSetMethodResultType, cResText, cResValue, cExtraOptions);
            // True only when the dialog's Result instance variable equals 1 once Start returns.
            _result = (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(reportOptionStarter.ReportOptionDialog), "Result") == 1);
        }
        return _result;
    }

    private bool DoRunReport(int nReportID, string cExtraOptions)
    {
        bool _result = true;
        // RegionInfo needs a specific culture name such as en-US; a neutral name such as en makes
        // its constructor throw, and no exception is caught here.
        var cc = System.Threading.Thread.CurrentThread.CurrentCulture;
        var ri = new System.Globalization.RegionInfo(cc.Name);
        var url = "";
        // At returns the 1-based position of the first string in the second, or 0 if it is absent.
        // For example, options containing output-format=PDF-batch select the batch path and are
        // rewritten to output-format=application/pdf, while options with neither marker use jrxml.
        if (VulcanRTFuncs.Functions.At("output-format=text/xml", cExtraOptions) != 0)
        {
            url = ("xml");
            cExtraOptions = (cExtraOptions + ("&download-as-file=galtenix.xml"));
        }
        else if (VulcanRTFuncs.Functions.At("output-format=PDF-batch", cExtraOptions) != 0)
        {
            url = ("batch");
            cExtraOptions = cExtraOptions.Replace("PDF-batch", "application/pdf");
        }
        else
        {
            url = ("jrxml");
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Placeholder {8} puts the chosen path before the query. For report 12 under en-US the
        // text starts jrxml?server=…, continues through &report-id=12&language=en&country=US, and
        // the URL encoded extra options follow.
        sb.AppendFormat("{8}?server={0}&username={1}&password=md5{2}&project-id={3}&database={4}&report-id={5}&language={6}&country={7}",
            this.oProject.AppData.ServerName,
            this.oProject.User.UserName,
            this.oProject.User.PasswordHash,
            this.oProject.Number,
            this.oProject.AppData.DatabaseName,
            nReportID,
            cc.TwoLetterISOLanguageName,
            ri.TwoLetterISORegionName,
            url);

        // The mail-report parameter is sent only when the preference has a value; a null
        // preference leaves it out entirely.
        if (this.oProject.AppData.SendReportByEmail.HasValue)
        {
            var sbMail = "";
            if (this.oProject.AppData.SendReportByEmail == true)
            {
                sbMail = ("true");
            }
            else
            {
                sbMail = ("false");
            }
            sb.Append(("&mail-report=" + (sbMail)));
        }
        sb.Append(ReportManager.UrlEncode(cExtraOptions));
        // Appending the current time makes each call produce a different URL.
        sb.Append(("&" + (VulcanRTFuncs.Functions.Time())));
        // The server name and the query are joined with a slash; URLs longer than 2080 characters
        // get an error box and false, and no browser is started.
        var openReportUrl = ((this.oProject.AppData.ReportServerName + ("/" + sb.ToString())));
        if (VulcanRTFuncs.Functions.Len(openReportUrl) > 2080)
        {
            Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"),
                Languages.Language.GetLang("LANG_REPORT_URL_TOO_LONG"), (Window)this.oProject.ShellWindow);
            _result = false;
        }
        else
        {
            // A Win32Exception from starting the URL is caught, and the method returns true either
            // way.
            try
            {
                System.Diagnostics.Process.Start(openReportUrl);
            }
            catch (System.ComponentModel.Win32Exception)
            {

            }
            _result = true;
        }
        return _result;
    }
}
