/*
 * Import step that takes an article number, reads the part after the last separator as the run
 * number, and stores it on the imported article.
 */
using System;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Classes;
using Vulcan;
using Infrastructure.Preferences;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {

	public class ArticleNumberImportAttribute : ImportAttribute {
		public ArticleNumberImportAttribute(string cName, Project oProject) : base(cName, oProject)
		{
		}


		protected override bool DoImportData (DBItem oItem, __Usual uValue, [DefaultParameterValue( null, 0 )] string cUType, [DefaultParameterValue( null, 0 )] string cUName, [DefaultParameterValue( null, 0 )] string cUPrefix  ) {
			bool oReturn;
			ImportArticle oArticle = (ImportArticle) oItem;
			var cFull = AsString( uValue );
			var cRunno = "";
			var cSeperator = oProject.AppData.GetPreferenceValue( "func_no_article_levels_article_seperator", "." ) ;
			// With the separator "." and the value "12.34.005", nPos is 5 and the run number is
			// "005". If there is no separator, or it is the first character, the method returns
			// true without setting Runno.
			var nPos = cFull.LastIndexOf( cSeperator );
			if ( ( nPos > 0 ) ) {
				cRunno = cFull.Substring( nPos + 1 );  }
			else {
				return true; }
			// The run number's length must equal the numeric value of the preference. On a
			// mismatch, an error is logged against this column and the import fails.
			if ( ( cRunno.Length != Val( oProject.AppData.GetPreferenceValue( "func_no_article_run_no_length" ) ) ) ) {
				oLogger.LogErrCol( this, "Wrong serial number length: " + AsString( cFull ) );
				oReturn = false; }
			else {
				oArticle.Runno = cRunno;
				oReturn = true; }
			return oReturn; }
	} // ArticleNumberImportAttribute
} // nameSpace
