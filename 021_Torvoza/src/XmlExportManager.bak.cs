/*
 * Builds a report-server URL for XML export and opens it with the shell. RunReport supplies the
 * path and the URL encoded choices, and GetURL adds the server, user, project, database, culture
 * and time parameters. Report id is always 0.
 */
using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using VulcanVOSystemClasses;
using Torvoza.Galtenix.Library;
using Library;
using Torvoza.Galtenix.SQL;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class XmlExportManager : ReportManager
{
    public XmlExportManager(params __Usual[] args) : base(args) { }

    /// <summary>
    /// Runs an export report (ReportViewExportOptionWindow.Choose: the report's static choices, the option window as
    /// owner): the report server's XML output for the choices, opened as JrxmlReportManager opens its reports; the
    /// URL as GetURL builds it ("xml" is the server's path for text/xml output, downloaded as galtenix.xml).
    /// </summary>
    public virtual void RunReport(Window oOwner, string cStaticChoices)
    {
        string cUrl = GetURL("xml?download-as-file=galtenix.xml" + ReportManager.UrlEncode(cStaticChoices));
        try
        {
            System.Diagnostics.Process.Start(cUrl);
        }
        catch (System.ComponentModel.Win32Exception)
        {
        }
    }

    /// <summary>
    /// The incoming path is appended to ReportServerName with no separator added, and the
    /// parameters that follow always begin with an ampersand.
    /// </summary>
    private string GetURL(string cUrl)
    {
        string _result = "";
        var cc = System.Threading.Thread.CurrentThread.CurrentCulture;
        var ri = new System.Globalization.RegionInfo(cc.Name);
        var url = "";
        var urlExtension = "";
        url = this.oProject.AppData.ReportServerName;
        // The trailing five characters are cut only when the server name ends in jrxml and the
        // path also starts with jrxml; the xml path from RunReport never matches.
        if ((url.EndsWith("jrxml")) && (cUrl.StartsWith("jrxml")))
        {
            url = url.Substring(0, (url.Length - 5));
        }
        urlExtension = (url + cUrl);
        // A neutral current culture makes the RegionInfo constructor above throw, and with en-US
        // this ends in &language=en&country=US.
        urlExtension = (urlExtension + ("&server=" + (this.oProject.AppData.ServerName + ("&username=" + (this.oProject.User.UserName + ("&password=md5" + (this.oProject.User.PasswordHash + ("&project-id=" + (this.oProject.Number + ("&database=" + (this.oProject.AppData.DatabaseName + ("&report-id=0" + ("&language=" + (cc.TwoLetterISOLanguageName + ("&country=" + ri.TwoLetterISORegionName)))))))))))))));
        // The current time at the end makes each generated URL differ from the last.
        urlExtension = (urlExtension + ("&" + VulcanRTFuncs.Functions.Time()));
        _result = urlExtension;
        return _result;
    }
}
