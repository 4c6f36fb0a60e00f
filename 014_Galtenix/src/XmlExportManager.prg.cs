/*
 * Builds the report server request address for the current project by appending connection, user,
 * project and locale details as query parameters.
 */
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;
using Infrastructure.Preferences;

/// <summary>The XmlExportManager class.</summary>
public class XmlExportManager : ReportManager
{
	public XmlExportManager(params Vulcan.__Usual[] args) : base(args) { }
	public virtual string GetURL(params __Usual[] args) {
		string RetVal = null;
		var cUrl = default(__Usual);

		if (args != null && args.Length > 0)
		{
			cUrl = args[0];
		}

		CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
		RegionInfo regInfo = new RegionInfo(cultureInfo.Name);

		// Uses the full servlet path preference when it is set, and otherwise builds a base from
		// the report-server preference. The optional argument is appended as it is, and every
		// parameter added after it starts with "&".
		string url = (string)((__Usual)oProject.AppData.GetPreferenceValue("report-server-full-servlet-path", "http://" + oProject.AppData.GetPreferenceValue("report-server") + ":8180/") + cUrl);

		url += "&server=" + oProject.AppData.ServerName + "&username=" + oProject.User.UserName + "&password=md5" + Infrastructure.Utils.MD5(oProject.User.Password + oProject.User.UserName) + "&project-id=" + oProject.Number + "&database=" + oProject.AppData.DatabaseName + "&report-id=0" +
			"&language=" + cultureInfo.TwoLetterISOLanguageName + "&country=" + regInfo.TwoLetterISORegionName;
		// Ends with the current time as a bare parameter, so addresses built at different times
		// differ.
		url += "&" + VulcanRTFuncs.Functions.Time();
		RetVal = url;
		return RetVal;
	}
}
