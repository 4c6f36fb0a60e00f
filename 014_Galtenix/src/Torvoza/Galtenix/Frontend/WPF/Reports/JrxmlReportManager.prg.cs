/*
 * Starts server-side reports for the current project, either directly or after an option dialog
 * has been shown. The RunReport overloads get an options string, either as given text or read from
 * a flag window by the base class, and pass it to DoRunReport. DoRunReport picks an output path
 * from that string, builds a URL on the project's report server, percent-escapes the options with
 * UrlEncode and opens the URL with Process.Start. The RunReportShowDialog overloads load the
 * report row, build a ReportOptionDialog and preset it before showing it.
 * GetSavedSpecificationReports lists saved reports by type code. Everything reads the oProject set
 * by the base constructor.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain.DynGui;
using Integration.Excel;
using Infrastructure;
using ReportOptionDialog = Torvoza.Galtenix.Reports.ReportOptionDialog;
namespace Torvoza.Galtenix.Frontend.WPF.Reports {
	[Vulcan.Design.PRGAttribute ("")]
	[System.Runtime.InteropServices.StructLayout (System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class JrxmlReportManager : Torvoza.Galtenix.Frontend.WPF.Reports.ReportManager {
		/// <summary>
		/// All arguments go to the base constructor, which takes the first one as the Project that
		/// every method here depends on.
		/// </summary>
		public JrxmlReportManager(params Vulcan.__Usual[] args) : base(args) { }
		
		[System.Diagnostics.DebuggerStepThroughAttribute ()]
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			})]
		public virtual Vulcan.__Array getSavedArticleSpecificationReports (params Vulcan.__Usual[] a){unchecked {
			Vulcan.__Array oLstReports;
			
			// The type code "A" selects the report_saved rows that this getter returns; the R and
			// S getters differ only in the code they pass.
			oLstReports = GetSavedSpecificationReports ("A");
			return oLstReports;
		}}
		
		public virtual bool RunReport (int nReportID, string cExtraOptions){unchecked {
			var JrxmlReportManager = this;
			var lReturn = JrxmlReportManager.DoRunReport (nReportID, cExtraOptions);
			return lReturn;
		}}
		
		public virtual bool RunReport (int nReportID, Vo.ProjectLibrary.DynamicFlagWindow oDynFlagWin){unchecked {
			var JrxmlReportManager = this;
			var lReturn = default (bool);
			var cOptions = "";
			// The result is a run of "&Label=value" pairs, or an empty string when the window is
			// empty, so DoRunReport can append it straight to its query string.
			cOptions = JrxmlReportManager.ExtractOptionsFromFlagWindow (oDynFlagWin);
		
			lReturn = JrxmlReportManager.DoRunReport (nReportID, cOptions);
			return lReturn;
		}}
		
		[System.Diagnostics.DebuggerStepThroughAttribute ()]
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			})]
		public virtual Vulcan.__Array getSavedRFPSpecificationReports (params Vulcan.__Usual[] a){unchecked {
			Vulcan.__Array oLstReports;
			
			oLstReports = GetSavedSpecificationReports ("R");
			return oLstReports;
		}}
		
		[System.Diagnostics.DebuggerStepThroughAttribute ()]
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			})]
		public virtual Vulcan.__Array getSavedRoomSurfaceTreatmentSpecificationReports (params Vulcan.__Usual[] a){unchecked {
			Vulcan.__Array oLstReports;
			
			oLstReports = GetSavedSpecificationReports ("S");
			return oLstReports;
		}}
		
		public virtual Vulcan.__Array GetSavedSpecificationReports (string cPrefix){unchecked {
			var aLstReports = new Vulcan.__Array (new Vulcan.__Usual[0]);
			var Connection = this.oProject.Connection;
			// The two '?' placeholders are bound in order to the type code and the current user
			// name. The query returns rows with no owner as well as rows owned by this user,
			// sorted by name.
			var oSQL = new Vo.Library.SQLQuery (Connection, "SELECT * FROM report_saved WHERE type=? AND (username IS NULL OR username = ?) ORDER BY name", new Vulcan.__Array (new Vulcan.__Usual[] {
				((Vulcan.__Usual)cPrefix),
				((Vulcan.__Usual)oProject.User.UserName)}));
			// On failure a message is printed and the empty array is returned, so callers always
			// get an array and never null.
			if (((Vo.Library.SQLQuery)oSQL).Success == false)
			{
				VulcanRTFuncs.Functions.QOut ((Vulcan.__Usual)"Unable to get saved report data");
				return aLstReports;
			}
		
			while (((Vo.Library.SQLQuery)oSQL).EOF == false)
			{
				// Each row becomes a SavedReport built from its id, and Load fills the rest from
				// the query's current row, so Load must run before Skip(1) moves the cursor on.
				var oReport = new Torvoza.Galtenix.Classes.SavedReport ((int)((Vulcan.__Usual)oSQL.FieldGetByName ("id")), oProject);
				oReport.Load (oSQL);
				VulcanRTFuncs.Functions.AAdd ((Vulcan.__Usual)aLstReports, Vulcan.__Usual.op_Implicit (oReport));
				((Vo.Library.SQLQuery)oSQL).Skip (1);
			}
			((Vo.Library.SQLQuery)oSQL).Close ();
			return aLstReports;
		}}
		
		public virtual bool RunReportShowDialog (int nReportID, string cExtraOptions){unchecked {
			var Connection = this.oProject.Connection;
			// The LEFT JOIN keeps reports whose creator has no users row; for those,
			// created_by_fullname is null.
			var oSQL2 = new Vo.Library.SQLQuery (Connection, "SELECT report.*, users.first_name || \' \' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new Vulcan.__Array (new Vulcan.__Usual[] {
				((Vulcan.__Usual)nReportID)}), ((Vulcan.__Usual)false));
			if (((Vo.Library.SQLQuery)oSQL2).Success == false)
			{
				((Vo.Library.SQLQuery)oSQL2).Close ();
				return false;
			}
		
			// The name is read from the current row before the query is closed, because Load and
			// the dialog constructor both need that row.
			var oReport = new Torvoza.Galtenix.Classes.Report (nReportID, (string)((Vulcan.__Usual)oSQL2.FieldGetByName ("name")), oProject);
			oReport.Load (oSQL2);
			var oOptionsDialog = new ReportOptionDialog (new Vulcan.__Usual[] {
				Vulcan.__Usual.op_Implicit (this.oProject.ShellWindow),
				(__Usual.op_Implicit(this.oProject)),
				Vulcan.__Usual.op_Implicit (oReport)
				});
			((Vo.Library.SQLQuery)oSQL2).Close ();
			// Options are copied into the dialog only when text was given. Passing lDisable as
			// false leaves the preset fields editable.
			if (VulcanRTFuncs.Functions.Empty ((Vulcan.__Usual)cExtraOptions) == false)
			{
				this.FillOptionToFlagWindow ((Vo.ProjectLibrary.DynamicFlagWindow)oOptionsDialog.OptionWindow, cExtraOptions, false);
			}
			((Vulcan.VO.Window)oOptionsDialog).Show(((Vulcan.__Usual)3));
			// Only a dialog result of 1 counts as success; every other result makes the method
			// return false. This overload does not call DoRunReport itself.
			if (!(Vulcan.__Usual.op_Implicit (((Vulcan.VO.DialogWindow)oOptionsDialog).Result) == ((Vulcan.__Usual)1)))
			{
				return false;
			}
		
			return true;
		}}
		
		public virtual bool RunReportShowDialog (int nReportID, string cSetMethodResultType, string cResText, string cResValue){unchecked {
			var JrxmlReportManager = this;
			var lReturn = JrxmlReportManager.DoRunReportShowDialog (nReportID, cSetMethodResultType, cResText, cResValue);
			return lReturn;
		}}
		
		public virtual bool RunReportShowDialog (int nReportID){unchecked {
			var JrxmlReportManager = this;
			var lReturn = JrxmlReportManager.DoRunReportShowDialog (nReportID, string.Empty, string.Empty, string.Empty);
			return lReturn;
		}}	
		
		public virtual bool RunReportShowDialog (int nReportID, Torvoza.Galtenix.Classes.AbstractRoom oLimitRoom){unchecked {
			var JrxmlReportManager = this;
			var lReturn = default (bool);
			var cSetMethodResultType = "";
			// Report IDs are mapped to the method name that DoRunReportShowDialog hands to
			// SetMethodResult; IDs 5 and 21 share one name. Any other ID leaves the name empty, so
			// the dialog opens without a preselection.
			if (nReportID == 4)
			{
				cSetMethodResultType = "ChooseRoomItemWithRFPFuncNos";
			}
			else if (nReportID == 5)
			{
				cSetMethodResultType = "ChooseStandardRooms";
			}
			else if (nReportID == 28)
			{
				cSetMethodResultType = "ChooseRFPStandardRooms";
			}
			else if (nReportID == 7)
			{
				cSetMethodResultType = "ChooseRoomItemWithEquipmentFuncNos";
			}
			else if (nReportID == 21)
			{
				cSetMethodResultType = "ChooseStandardRooms";
			}
			else if (nReportID == 25)
			{
				cSetMethodResultType = "ChooseEquipmentStandardRooms";
			}
			// The room's function number serves as both the display text and the value, and
			// oLimitRoom must not be null.
			lReturn = JrxmlReportManager.DoRunReportShowDialog (nReportID, cSetMethodResultType, oLimitRoom.RoomFunctionNumber, oLimitRoom.RoomFunctionNumber);
			return lReturn;
		}}
		
		public virtual bool RunReportArticleShowDialog (int nReportID, Torvoza.Galtenix.Classes.Article oArticle){unchecked {
			var JrxmlReportManager = this;
			// The article number fills both the text and the value of the "ChooseArticleItems"
			// preselection.
			var lReturn = JrxmlReportManager.DoRunReportShowDialog (nReportID, "ChooseArticleItems", oArticle.ArticleNumber, oArticle.ArticleNumber);
			return lReturn;
		}}
		
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			})]
		private bool DoRunReportShowDialog (int nReportID, string cSetMethodResultType, string cResText, string cResValue){unchecked {
		var Connection = this.oProject.Connection;
		var oSQL2 = new Vo.Library.SQLQuery (Connection, "SELECT report.*, users.first_name || \' \' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new Vulcan.__Array (new Vulcan.__Usual[] {
			((Vulcan.__Usual)nReportID)}), ((Vulcan.__Usual)false));
		
		if (((Vo.Library.SQLQuery)oSQL2).Success == false)
		{
			((Vo.Library.SQLQuery)oSQL2).Close ();
			return false;
		}
		
		var oReport = new Torvoza.Galtenix.Classes.Report (nReportID, (string)((Vulcan.__Usual)oSQL2.FieldGetByName ("name")), oProject);
		oReport.Load (oSQL2);
		var oOptionsDialog = new ReportOptionDialog (new Vulcan.__Usual[] {
			Vulcan.__Usual.op_Implicit (this.oProject.ShellWindow),
			(__Usual.op_Implicit(this.oProject)),
			Vulcan.__Usual.op_Implicit (oReport)
			});
		((Vo.Library.SQLQuery)oSQL2).Close ();	
		// An empty method name skips the preselection, which is how RunReportShowDialog(int) opens
		// a plain dialog.
		if (VulcanRTFuncs.Functions.Empty ((Vulcan.__Usual)cSetMethodResultType) == false)
		{
			oOptionsDialog.SetMethodResult (cSetMethodResultType, cResText, cResValue);
		}
		((Vulcan.VO.Window)oOptionsDialog).Show(((Vulcan.__Usual)3));
		
		if (!(Vulcan.__Usual.op_Implicit (((Vulcan.VO.DialogWindow)oOptionsDialog).Result) == ((Vulcan.__Usual)1)))
		{
			return false;
		}
		
		return true;
		}}
		
		[Vulcan.Internal.ClipperCallingConvention (new string[] {
			})]
		private bool DoRunReport (int nReportID, string cExtraOptions){unchecked {
			var oCurrentCulture = Thread.CurrentThread.CurrentCulture;
			var oRegionInfo = new RegionInfo (oCurrentCulture.Name);
			var cOutput = "";
			// At returns a 1-based position, or 0 when the text is absent. The XML check comes
			// first, so it wins when both markers occur. The download parameter is added before
			// encoding, so it is escaped with the rest of the options.
			if (VulcanRTFuncs.Functions.At ("output-format=text/xml", cExtraOptions) != 0)
			{
				cOutput = "xml";
				cExtraOptions += "&download-as-file=galtenix.xml";
			}
			else if (VulcanRTFuncs.Functions.At ("output-format=PDF-batch", cExtraOptions) != 0)
			{
				cOutput = "batch";
				// For batch runs the option value is rewritten, so the server sees
				// output-format=application/pdf on the "batch" path.
				cExtraOptions = cExtraOptions.Replace ("PDF-batch", "application/pdf");
			}
			else
			{
				cOutput = "jrxml";
			}
			var oUrl = new StringBuilder ();
			// The hash covers the password followed by the user name, and it is sent as
			// password=md5 plus the hash.
			var oSecureMD5Password = Infrastructure.Utils.MD5 (string.Concat (oProject.User.Password, oProject.User.UserName));
			// Placeholder {8} puts the output mode before the '?', so the URL becomes, for
			// example, "jrxml?server=...". Language and country come from the current thread
			// culture.
			oUrl.AppendFormat ("{8}?server={0}&username={1}&password=md5{2}&project-id={3}&database={4}&report-id={5}&language={6}&country={7}",
			                   oProject.AppData.ServerName,
			                   oProject.User.UserName,
			                   oSecureMD5Password,
			                   oProject.Number,
			                   oProject.AppData.DatabaseName,
			                   nReportID,
			                   oCurrentCulture.TwoLetterISOLanguageName,
			                   oRegionInfo.TwoLetterISORegionName,
			                   cOutput);
			// The options already begin with '&'. UrlEncode leaves '&' and '=' unchanged, so the
			// pairs stay separate parameters.
			oUrl.Append (Torvoza.Galtenix.Frontend.WPF.Reports.JrxmlReportManager.UrlEncode (cExtraOptions));
			// The current time is appended as a bare parameter, so calls made at different times
			// produce different URLs.
			oUrl.Append ("&" + VulcanRTFuncs.Functions.Time ());
			var cCompleteUrl = oProject.AppData.ReportServerName + "/" + oUrl.ToString ();
			// A complete URL longer than 2080 characters shows an error box and returns false
			// without opening anything.
			if (VulcanRTFuncs.Functions.Len (cCompleteUrl) > 2080)
			{
				global::Library.Functions.ErrorMsgBox (Torvoza.Galtenix.Language.Language.GetLang ("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang ("LANG_REPORT_URL_TOO_LONG"), ((Vulcan.VO.Window)oProject.ShellWindow));
				return false;
			}
		
			try
			{
				// A Win32Exception thrown while opening the URL is swallowed, and the method still
				// returns true.
				Process.Start (cCompleteUrl);
			}
			catch (System.ComponentModel.Win32Exception)
			{
			}
			return true;
		}}
	}
}
