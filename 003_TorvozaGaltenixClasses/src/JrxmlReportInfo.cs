/*
 * Builds menu lists of user-defined report entries, each holding a report id, a menu label and an
 * optional extra option string, from the report table. GetCustomReports checks the flag list,
 * queries reports with those flag numbers that are not built in and are either shared or created
 * by the current database user, and walks the rows in order. Rows whose static_choices mention XML
 * output get the option "&output-format=text/xml" attached. Each public Get…Reports wrapper only
 * passes its own fixed, quoted list of flag numbers to GetCustomReports.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Vulcan;
using Library;
using System.Collections;
using Vo.Library;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

using Torvoza.Galtenix.Classes;


namespace Torvoza.Galtenix.Classes
{
	public class JrxmlReportInfo
	{
        /// <summary>
        /// Report id from report.report_id; the constructors always set it.
        /// </summary>
        public int ReportID = 0;
        /// <summary>
        /// Extra option string for the report, either empty or "&amp;output-format=text/xml" when
        /// built by GetCustomReports.
        /// </summary>
        public String ExtraOption = "";
        public String MenuLabel = "";
        public bool ShowOptionsDialog = false;

		/// <summary>
		/// Two-argument form for reports that need no extra option, so ExtraOption is left empty.
		/// </summary>
		public JrxmlReportInfo(int nReportID, String cMenuLabel) 
		{
			MenuLabel = (String)cMenuLabel;
			ReportID = (int)nReportID;
            ExtraOption = "";
		}

		public JrxmlReportInfo(int nReportID, String cMenuLabel, String cExtraOption) 
		{
			MenuLabel = (String)cMenuLabel;
			ReportID = (int)nReportID;
            ExtraOption = (String)cExtraOption;
		}

		/// <summary>
		/// cflagNo is placed as written inside the SQL IN (...) list, so it must already be a
		/// comma-separated list of quoted or plain numbers such as "'26', '20'".
		/// </summary>
		public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomReports(Project oProject, String cflagNo) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result;
			SQLQuery oQuery;
			
			System.Collections.Generic.IList<JrxmlReportInfo> aReportInfo = new System.Collections.Generic.List<JrxmlReportInfo>() ;
            String cStaticChoices = "";

            // Only strings made up entirely of digits, single quotes, commas and whitespace pass;
            // null, empty or any other text returns the empty list without running a query.
            if (cflagNo == null || !Regex.IsMatch(cflagNo, "^[0-9',\\s]+$"))
            {
                result = aReportInfo;
                return result;
            }

            oQuery = new SQLQuery(oProject.Connection, "SELECT report_id, name, static_choices FROM report WHERE flag_no IN (" + cflagNo + ") AND built_in = FALSE AND (shared IS TRUE OR created_by=current_user)", new Array(new Usual[0]));

            // On a failed query no rows are read and the list stays empty, but the query is still
            // closed below.
            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    cStaticChoices = oQuery.FieldGetStringByName("static_choices");

                    // At returns the 1-based position of the substring, so any value above zero
                    // means static_choices contains "output-format=text/xml" somewhere.
                    if ((VulcanRTFuncs.Functions.At("output-format=text/xml", cStaticChoices) > 0))
                    {
                        aReportInfo.Add(new JrxmlReportInfo(oQuery.FieldGetIntByName("report_id"), oQuery.FieldGetStringByName("name"), "&output-format=text/xml"));
                    }
                    else
                    {
                        aReportInfo.Add(new JrxmlReportInfo(oQuery.FieldGetIntByName("report_id"), oQuery.FieldGetStringByName("name")));
                    }
                    // Moves to the next row; without it the loop would never reach EOF.
                    oQuery.Skip(1);
                }
            }
            oQuery.Close();
			result = aReportInfo;
			return result;
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomEquipmentTemplateReports(Project oProject) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'31'");
			return result;
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomRDSReports(Project oProject) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'19'");
			return result; 
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomArticleReports(Project oProject) 
		{
            // Several flags in one list give a single query, e.g. IN ('26', '20', '28', '24'), and
            // one combined list.
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'26', '20', '28', '24'");
			return result;
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomRDSTemplateReports(Project oProject) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'80'");
			return result;
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomEquipmentReports(Project oProject) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'25'");
			return result;
		}

        public static System.Collections.Generic.IList<JrxmlReportInfo> GetCustomFunctionProgramReports(Project oProject) 
		{
            System.Collections.Generic.IList<JrxmlReportInfo> result = JrxmlReportInfo.GetCustomReports(oProject, "'71', '86', '12'");
			return result;
		}
	}
}
