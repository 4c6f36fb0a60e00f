using System;
using System.Collections.Generic;
using System.Text;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Vulcan;
using soltaDex;
using soltaDex.edmiCOM;
using Vo.Library;
using Vo;
using Library;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using static VulcanVOGUIClasses.Functions;

namespace Torvoza.Galtenix.ProjectLibrary.IFC {
	using Language = Torvoza.Galtenix.Language.Language;

	/// <summary>
	/// A class that reads articles from IFC
	/// </summary>
	public class IfcArticleReader : IfcReader {
		protected string _cWhere;
		protected Vulcan.__Array _aParams;
		protected Vulcan.__Array aElements;

		/// <summary>The reader of the project (its model server), as IfcRoomReader is made.</summary>
		public IfcArticleReader(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// When having a multi select for articles, found in an IFC, we need
		/// to have them also selected in the type selector.
		/// Add the found IFC types to the right article
		/// </summary>
		/// <param name="aArticles"></param>
		/// <param name="aTypes"></param>
		private void __MatchTypeAndArticle(__Array aArticles, __Array aTypes)
		{
			uint i;
			// First we get all types, and we shall see that we can match it to the articles
			uint lLen, j, nArticles;
			Article oArticle;
			Dictionary<string, __Array> dict = new Dictionary<string, __Array>();
			string cBIMID = "";
			
			lLen = aTypes.Length;
			// The VO arrays are walked with a 1-based counter, so every element access subtracts
			// one.
			for (j = 1; j<=(int)lLen;j++) {
				IfcElementType oTmp = (IfcElementType)__Usual.ToObject(aTypes[(int)j-1]);
				cBIMID = (string)oTmp.GetProperty(new __Symbol("BIMID"));
				// Several types can share one BIMID, so each key collects all of its types instead
				// of keeping only the first.
				if (dict.ContainsKey(cBIMID)) {
					dict[cBIMID].Add( __Usual.op_Implicit(oTmp));	
				}
				else
				    dict.Add(cBIMID, new __Array(__Usual.op_Implicit(oTmp)));
			}

			// We only "filter" articles with an BIMID...
			// all other articles are either "painter/stat or utility" 
			// describing articles that should always be removed...
			nArticles = aArticles.Length;
			for (i = 1; i <= (int)nArticles; i++) {
				oArticle = (Article)__Usual.ToObject(aArticles[(int)i-1]);
				__Array aRes = new __Array();
				if (dict.ContainsKey(oArticle.BimID)){
					aRes = dict[oArticle.BimID];
					
					lLen = aRes.Length;
					for (j = 1; j <= (int)lLen; j++) {
						// Each matched type points back to its article, so a type can later be
						// tested for having no article.
						IVarPut(__Usual.ToObject(aRes[(int)j-1]), "Article", __Usual.op_Implicit(oArticle));
					}
				}
				// Every article gets its IfcElementTypes replaced. An article with no matching
				// BIMID gets an empty array, which clears any earlier match.
				oArticle.IfcElementTypes = aRes;
			}
		}
		
		/// <summary>
		/// Get the relevant elements
		/// </summary>
		/// <param name="cType">If empty, we use the default set in the configuration.
		/// May be an element, like IfcSpace or IfcFurniture</param>
		/// <param name="cWhere">An extra where clause</param>
		/// <returns>A VO array of elements</returns>
		private __Array _GetElements(string cType, string cWhere)
		{
			bool bDoType = false;
			// Get the IfcElementType as elements, get with some selection... 
			// Get the additional number
			// Create an arry of elements

			if (oProject.EDM == null)
				return null;
			
			RemoteQuery oEdmQuery = oConnection.Query;
			IfcConfigurationAttribute oConfigAttr;
			var oConfig = oConnection.Configuration;
			int i;
			string cCols = "";
			QueryResult edmiTable;
			__Array aElements = new __Array();
			IfcRoot oElement;
			string cTmp = "";
			string cTypes = "";
			int nTypes = 0;

			oConfigAttr = oConfig.GetAttribute("IfcElementType", "BIMID");
			// A BIMID configured on IfcElementType is preferred, and the types are read directly.
			// Only when it is missing are occurrences (IfcElement) read and reduced to one type
			// per BIMID.
			if (!Empty(__Usual.op_Implicit(oConfigAttr))) {
				// Do we have the BIMID on type, or articles?
				bDoType = true;

				cCols = "GlobalID, " + oConfig.GetEdmiSelectByType("IfcElementType");
				if (Empty(cType)) {
					// With no type given, all IfcTypeProduct rows are selected. IfcSpaceType rows
					// are then skipped in the loop below.
					cType = "IfcTypeProduct";
					cTypes = "IfcSpaceType";
					nTypes = 32768;
				}
			}
			else {
				// Try with IfcElement
				oConfigAttr = oConfig.GetAttribute("IfcElement", "BIMID");
				if (Empty(__Usual.op_Implicit(oConfigAttr))) {
					// Without a BIMID attribute on either entity nothing can be matched, so the
					// user is told and null is returned.
					new ErrorBox(__Usual._NIL, StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array("IfcElementType", "BIMID", oConfig.Name))).Show();
					return null;
				}
				cCols = "GlobalID, " + oConfig.GetEdmiSelectByType("IfcElement");
				if (Empty(cType)) {
					// We select everything that is not spaces, types or other "odd" objects
					cType = "IfcElement";
					nTypes = 32768;
				}
			}

			// Rows are ordered by the configured BIMID column. In the occurrence branch this
			// decides which row represents each BIMID.
			oEdmQuery.OrderBy = oConfigAttr.SelectAs;
			edmiTable = oEdmQuery.SelectInstances(cType, cCols, cWhere, 0, 0, "", "", "", nTypes);
			// A failed query and an empty result both give null, so callers test with Empty rather
			// than for an empty array.
			if (oConnection.Success() == false || edmiTable.NumberOfRows == 0)
				return null;
			if (bDoType) {
				for (i = 0; i<edmiTable.NumberOfRows;i++) {
					// Space types come in through IfcTypeProduct, so they are dropped here. This
					// only happens when the type was defaulted, because cTypes is set only then.
					if (!Empty(cTypes) && (Upper(edmiTable.GetType(i))==Upper(cTypes))) 
						continue;
					oElement = new IfcElementType(edmiTable.RowInstanceId(i), "", oProject);
					oElement.LoadFromEDM(edmiTable, (uint)i);
					aElements.Add(__Usual.op_Implicit(oElement));
				}
				return aElements;
			}
			else { 
				Dictionary<string, IfcElementType> dIfcElementTypes = new Dictionary<string, IfcElementType>();

				for (i = 0; i < edmiTable.NumberOfRows; i++) {
					cTmp = edmiTable.CellTextByName(i, "BIMID");
					// Check that the BIMID is not already done, use it only once...
					if (!dIfcElementTypes.ContainsKey(cTmp)) {
						oElement = new IfcElementType(edmiTable.RowInstanceId(i), "", oProject);
						oElement.LoadFromEDM(edmiTable, (uint)i);
						dIfcElementTypes.Add(cTmp,  (IfcElementType)oElement);
					}
				}
				return global::Library.Functions.ToVoArray(dIfcElementTypes.Values);
			}
		}
		
		/// <summary>
		/// Get articles that should be planned at this time
		/// </summary>
		/// <param name="oArticleToGetOccurrencesFor">The article selected for having occurrences lists</param>
		/// <returns></returns>
		public virtual __Array GetArticleOccurrencePlanned(DBItem oArticleToGetOccurrencesFor) 
		{
			__Array aEquipmentIfcModel, aDbArticleOccurrences;

			// For a type, no database occurrences are read. The result then holds only what the
			// model shows.
			if (IsInstanceOfUsual(__Usual.op_Implicit(oArticleToGetOccurrencesFor), "IFCELEMENTTYPE")) {
				// Hmm - the user are now getters on an IfcType, based on tag or family info
				// NOT YET SUPPORTED!
				// Check for changes in DB is NOT YET supported
				aDbArticleOccurrences = new __Array();
			}
			else if (IsInstanceOfUsual(__Usual.op_Implicit(oArticleToGetOccurrencesFor), "ARTICLE")) { 
				Article oArticle = (Article) oArticleToGetOccurrencesFor;
				aDbArticleOccurrences = _GetDbIfcEquipmentInRoom(null, oArticle, false, true);
			}
			else {
				DebugOutput("ERROR - unknown type to get occurrences for: ", __Usual.op_Implicit(oArticleToGetOccurrencesFor));
				return new __Array();
			}

			aEquipmentIfcModel = _GetIfcEquipmentInRoom(null, (DBItem)oArticleToGetOccurrencesFor);
			
			__Array aRet = _MergeIfcArticleOccurrences(aDbArticleOccurrences, aEquipmentIfcModel);
			return aRet;
		}

		public virtual void GetIfcFurnishingElementsForArticles(__Array aArticles) {
			// We get all "IfcElementType" once and match them with the articles by the identifier
			if (aElements == null) {
				aElements = _GetElements("", "");
				if (Empty(aElements))
					return;
			}
			
			__MatchTypeAndArticle(aArticles, aElements);
		}

		/// <summary>
		/// Get all the relevant parts from articles
		/// </summary>
		/// <param name="aArticles"></param>
		/// <returns></returns>
		public virtual string _GetWhereFromArticles(__Array aArticles)
		{
			uint i, j;
			Article oArticle;
			IfcConfigurationAttribute oConfigAttr;
			var oConfig = oConnection.Configuration;
			StringBuilder sb = new StringBuilder();

			oConfigAttr = oConfig.GetAttribute("IfcElementType", "BIMID");
			// The same fallback from IfcElementType to IfcElement as in _GetElements decides which
			// column the clause tests.
			if (Empty(__Usual.op_Implicit(oConfigAttr)))  {
				oConfigAttr = oConfig.GetAttribute("IfcElement", "BIMID");
				if (Empty(__Usual.op_Implicit(oConfigAttr)))  {
					new ErrorBox(__Usual._NIL, StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array("IfcElementType or IfcElement", "BIMID", oConfig.Name))).Show();
					return "";
				} 
			}
			if (!Empty(aArticles)) {
				j = aArticles.Length;
				for (i = 1; i <= (int)j; i++) {
					oArticle = (Article)__Usual.ToObject(aArticles[(int)i-1]);
					if (sb.Length > 0)
						sb.Append(" OR ");
					// Each article adds "(column ='id')" joined by OR. Single quotes are doubled
					// and a null BimID becomes an empty string, so O'Brien becomes O''Brien. With
					// no articles the result is an empty string.
					sb.Append("("+oConfigAttr.SelectStatement).Append(" ='").Append((oArticle.BimID ?? "").Replace("'", "''")).Append("')");
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Set up the _cWhere and _aParams, required by Sql
		/// queries to get items by using parameters
		/// </summary>
		/// <param name="aElements"></param>
		/// <returns>True, if we have anything to use</returns>
		private bool _SetWhereFromElements(__Array aElements)
		{
			uint i, j;
			IfcElementType oElement;
			StringBuilder sb = new StringBuilder();

			j = aElements.Length;
			// The parameters are rebuilt on every call, and their order matches the "?"
			// placeholders appended below.
			_aParams = new __Array();
			for (i = 1; i<=(int)j; i++ ) {
				oElement = (IfcElementType)__Usual.ToObject(aElements[(int)i-1]);
				// Elements without a BIMID add neither a placeholder nor a parameter. If none have
				// one, _cWhere is empty and the return value is false.
				if (!Empty(oElement.GetProperty(new __Symbol("BIMID"))))  {
					if (sb.Length == 0) {
						sb.Append("WHERE ");
					}
					else {
						sb.Append(" OR ");
					}
					// COALESCE lets articles without bim_id match on article_func_no instead.
					sb.Append("COALESCE(bim_id,article_func_no)=?");
					_aParams.Add(oElement.GetProperty(new __Symbol("BIMID")));
				}
			}
			_cWhere = sb.ToString();
			
			return sb.Length > 0 ;
		}
		
		/// <summary>
		/// Check the equipment for an article
		/// </summary>
		/// <param name="oArticle">The article to check the equipment for</param>
		/// <returns>A VO array of the equipment</returns>
		public virtual __Array CheckEquipment(Article oArticle)
			
		{
			__Array aEquipmentIfcModel = _DoCheckEquipment(null, oArticle);
			
			return aEquipmentIfcModel;
		}
		
		/// <summary>
		/// Get articles that should be planned at this time
		/// </summary>
		/// <param name="oRoomToGetOccurrencesFor">The room selected for having occurrences lists</param>
		/// <returns></returns>
		public virtual __Array GetRoomArticleOccurrence(DBItem oRoomToGetOccurrencesFor) 
		{
			__Array aEquipmentIfcModel, aDbArticleOccurrences;

			if (IsInstanceOfUsual(__Usual.op_Implicit(oRoomToGetOccurrencesFor), "IFCSPACE")) {
				// Hmm - the user are now getters on an IfcType, based on tag or family info
				// NOT YET SUPPORTED!
				// Check for changes in DB is NOT YET supported
				aDbArticleOccurrences = new __Array();
			}
			else if (IsInstanceOfUsual(__Usual.op_Implicit(oRoomToGetOccurrencesFor), "ROOM")) { 
				Room oRoom = (Room)oRoomToGetOccurrencesFor;
				aDbArticleOccurrences = _GetDbIfcEquipmentInRoom(oRoom, null, false, false);
			}
			else {
				DebugOutput("ERROR - unknown type to get occurrences for: ", __Usual.op_Implicit(oRoomToGetOccurrencesFor));
				return new __Array();
			}

			aEquipmentIfcModel = _GetIfcEquipmentInRoom(oRoomToGetOccurrencesFor, null);
			
			__Array aRet = _MergeIfcArticleOccurrences(aDbArticleOccurrences, aEquipmentIfcModel);
			return aRet;
		}
		
		/// <summary>
		/// Get all relevant types
		/// </summary>
		/// <param name="cType"></param>
		/// <returns></returns>
		public virtual __Array GetAllIfcElementType(string cType) {
			// Get all types and all relevant articles
			__Array aElements = new __Array();
			__Array aArticles = new __Array();
			SQLQuery oQuery;
			uint nCol, nRow;
			Article oArticle;

			aElements = _GetElements(cType, "");
			if (Empty(aElements))
				return null;
			
			// With 100 or more elements the clause and parameters are cleared, so the query
			// reads all articles.
			if (aElements.Length < 100)
				_SetWhereFromElements(aElements);
			else {
				_cWhere = "";
				_aParams = new __Array();
			}

			oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " 
			  + " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code "+_cWhere+" ORDER BY article_func_no",
				_aParams, false);

			if (!oQuery.Success) {
				oQuery.Close();
				return null;
			}
			
			while (oQuery.EOF == false) {
				// Get the articles, without any children NOR parent!
				oArticle = new Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);				
				aArticles.Add(__Usual.op_Implicit(oArticle));			
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			
			// Then we match them up by BIMID
			__MatchTypeAndArticle(aArticles, aElements);
			
			// Then we extract all types that has an match with an article only - and return that array
			// Remove all articles that don't have an IfcElementType set...
			
			__Array aValidArticles = new __Array();
			nCol = aArticles.Length;
			for (nRow = 1; nRow<=(int)nCol; nRow++) {
				// Only articles that got at least one type from __MatchTypeAndArticle are kept.
				if (!Empty(IVarGet(__Usual.ToObject(aArticles[(int)nRow-1]), "IfcElementTypes")))
					aValidArticles.Add(aArticles[(int)nRow-1]);	
			}
			
			nCol = aElements.Length;
			for (nRow = 1; nRow<=(int)nCol; nRow++) {
				// Types that no article claimed are appended after the articles. The returned
				// array therefore mixes Article and IfcElementType objects.
				if (IVarGet(__Usual.ToObject(aElements[(int)nRow-1]), "Article") == new __Usual((object)null)){
					aValidArticles.Add( aElements[(int)nRow-1]);
				}
			}
			
			// We return the matching types and the articles that didn't match with a type
			return aValidArticles;
		}

		public virtual string GetArticleWhereClause() {
			StringBuilder sb = new StringBuilder();
			__Array aArticles = _GetElements("","");
			// We need all articles that are not "shown"...
			if (Empty(aArticles)) 
				return "";
			
			// NOW we return articles that are not shown - having a BIMID matching the
			// types in the parent model...
			// If we had to_be_drawn, we're by default false for positive where clause
			// Default is to have all articles as TRUE's
			sb.Append(" to_be_drawn IS FALSE OR (");
			for (int i = 1; i <= aArticles.Length; i++) {
				if (i > 1)
					sb.Append(" OR ");
				// The E'' literal treats backslash as an escape. Backslashes are doubled first, so
				// the escapes added for quotes are not doubled again. For example, a'b\ becomes
				// a\'b\\.
				sb.Append("COALESCE(bim_id,article_func_no) = E'").Append(((IfcElementType)__Usual.ToObject(aArticles[i-1]))._BIMID.Replace("\\", "\\\\").Replace("'", "\\'")).Append("' ");
			}
			sb.Append(") ");
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Import a set of equipment and get human interface for that
		/// </summary>
		/// <param name="nLevelID">Level on which to import</param>
		/// <param name="aFiles">Array of files to import from</param>
		/// <param name="oWin">The parent window</param>
		/// <param name="aBUdgetGroups">Budget groups</param>
		/// <param name="aResponsibility"> Responsibility options</param>
		/// <returns></returns>
		public virtual __Array ImportArticles(int nLevelID, __Array aFiles, Vulcan.VO.Window oWin, __Array aBUdgetGroups, __Array aResponsibility)
		{
			string cTmp = "";
			EDMTempConnectionManager oMgr = new EDMTempConnectionManager(oProject);
			ProgressBarDialog oDlgProgress = null;
			int i, j;
			QueryResult oGaltenixQuery;
			Article oElement;
			__Array aImportedArticles = new __Array();
			int nTmpNo;
			__Array aSelected;
			string cError = "";
			string cErrorTmp = "";
			Domain.DynGui.WindowCache oWindowCache = oProject.ArticleTypeWindowCache;
			
			// We connect the standard array based on V10, but only to an import model
			try {
				// If opening fails, the exception is reported and oConnection keeps its previous
				// value. The Empty test below is the only guard.
				oConnection = oMgr.OpenTemporaryModel();
			} catch (EdmManagerException se) {
				ErrorMsgBox(Language.GetLang("LANG_ERROR"), se.Message, null);
			} catch (EdmException ee) {
				ErrorMsgBox(Language.GetLang("LANG_ERROR"), ee.Message, null);
			}

			// We try to import it...
			if (Empty(__Usual.op_Implicit(oConnection)))
				return null;
			
			try {
				// We import one or more files
				// Get the biggest number of imported...
				// This will work, as long as V11 don't remove types whos unused!
				j = (int)aFiles.Length;
				string cFile="";
				// All files are loaded into the same temporary model, so the type query sees the
				// types from every file together.
				for (i = 1; i <= j; i++) {
					cFile = (string)aFiles[(int)i-1];
					oMgr.LoadFileToTemporaryModel(cFile);
				}
				
				// We cannot filter off articles with "width and height" - as width and height is not reported for everything!
				RemoteQuery oEdmQuery = oConnection.Query;
				QueryResult oTypes = oEdmQuery.SelectInstances(
						"IFCFURNITURETYPE",  
						"" 
						, "" 
						, 0, 0, "", "", "", 0);

				// The explicit close on early returns runs before the finally block, which closes
				// the model again.
				if (oConnection.Success() == false) {
					oMgr.CloseTemporaryModel();
					return null;
				}
				
				if (oTypes.NumberOfRows == 0) {
					oMgr.CloseTemporaryModel();
					return null;
				}
				
				// Let the user select all elements to connect...
				ListSelectorDialog oDlg = new ListSelectorDialog(oWin, 
				                                                 __Usual.op_Implicit(oProject));
				oDlg.ListViewColumFields = new __Array("Name", "Description");
				oDlg.ListViewColumNames = new __Array(Language.GetLang("LANG_NO"), Language.GetLang("LANG_NAME"));
				oDlg.ListViewColumWidth = new __Array(10, 20);
				oDlg.CheckBoxes = true;
				oDlg.BuildListView();
				oDlg.FillFromEdmQuery(oTypes);
				oDlg.Caption = Language.GetLang("LANG_CHOOSE_ITEMS_TO_IMPORT");
				oDlg.Show(3);
				// A result of 0 means the dialog was cancelled, and nothing is imported.
				if (oDlg.Result == 0) {
					oMgr.CloseTemporaryModel();
					return null;
				}
				aSelected = oDlg.GetSelectedValues(new __Symbol("NAME"));
				
				// Build a map from Configurated valued for properties to the attributes(fields) 
				// in galteNix connected to the IfcConfiguration
				BuildIfcPropertyNameFieldCacheMap("article");
				
				
				// Create a progressBarDialog, with a range, and fill in the progress as we get it...
				nTmpNo = (int)oTypes.NumberOfRows - 1;
				oDlgProgress = new ProgressBarDialog(oWin);
				oDlgProgress.Range = new Vulcan.VO.Range(0, nTmpNo);
				oDlgProgress.Caption = Language.GetLang("LANG_IMPORTING");
				oDlgProgress.Show(3);
				ApplicationExec(1);

				// We import the elements
				for (i = 0; i <= (int)nTmpNo; i++) {
					// Import only selected element
					if (AScan(aSelected, i) == 0)
						continue;
					
					// This query gets a result table with the correct names, in the right order, but with only the configured values shown
					String cParams = oConnection.BuildXMLParamsSimple(new __Array(global::Library.Functions.FromDBToInt(oTypes.RowInstanceId(i))), true);
					oGaltenixQuery = oConnection.ExecuteQueryXmlParam("galteNix", "GetGaltenixArticleFromIfcFurnitureType",
					                                                cParams, false);
				
					// An article is created only when the server query returns exactly one row.
					// Zero or several rows skip the type silently.
					if (oGaltenixQuery.NumberOfRows == 1)  {
						
						// Create article 												   
						oElement = new Article(0, oProject, null, false);
						oElement.ArticleFuncLevel = nLevelID;

						// Try again - load from galteNix
						if (oElement.LoadFromFuncNo(oGaltenixQuery.CellTextByName(0, "article_func_no"))) {
							if (!YesNoBox(Language.GetLang("LANG_CREATE_NEW_OR_UPDATE"), 
								             Language.GetLang("LANG_CONFIRM_UPDATE_ARTICLE_INFORMATION") + 
								             "\r\n" + 
								             oElement.ArticleNumber + " - " + oElement.Name + "\r\n" + "\r\n" +
								             Language.GetLang("LANG_WITH_INFO_FROM") + "\r\n" +
								             oGaltenixQuery.CellTextByName(0, "article_func_no") + " - " + oGaltenixQuery.CellTextByName(0, "name") + "\r\n" + "\r\n" +
                                 Language.GetLang("LANG_NEW_ANSWER_NO"),
								             oWin)) {
								// We generate a new one, keeping the right level
								oElement = new Article(0, oProject, null, false);
								oElement.ArticleFuncLevel = nLevelID;
							}
						} 
						
						oDlgProgress.AppendProgress(oGaltenixQuery.CellTextByName(0, "article_func_no") + "-" +
						                            oGaltenixQuery.CellTextByName(0, "name"));
						
						// The position is i+1, so the last row reaches the end of the range.
						oDlgProgress.Position = i + 1;
						
						// Update the values
						oElement.Name = oGaltenixQuery.CellTextByName(0, "name");
						oElement.Price = Val(oGaltenixQuery.CellTextByName(0, "price"));
						oElement.PriceComment = oGaltenixQuery.CellTextByName(0, "price_comment");
						oElement.PriceReference = oGaltenixQuery.CellTextByName(0, "price_reference");
						
						cTmp = oGaltenixQuery.CellTextByName(0, "responsibility");
						// Responsibility and budget group are copied only when they equal the
						// second element of one of the offered options. Otherwise the article
						// keeps its current value.
						if (AScan(aResponsibility, new SecondElementMatchBlock(cTmp)) != 0) {
							oElement.Responsibility = cTmp;
						}
						
						cTmp = oGaltenixQuery.CellTextByName(0, "budget_group");
						if (AScan(aBUdgetGroups, new SecondElementMatchBlock(cTmp)) != 0) {
							oElement.BudgetGroup = cTmp;
						}
						// Only a boolVal of 2 counts as true. Every other value sets false.
						oElement.BIP = oGaltenixQuery.CellByName(0, "bip").Value.boolVal == 2;
						oElement.Note = oGaltenixQuery.CellTextByName(0, "spesification_note");
						oElement.ToBeDrawn = oGaltenixQuery.CellByName(0, "to_be_drawn").Value.boolVal == 2;
						
						oElement.NS3420Code = oGaltenixQuery.CellTextByName(0, "ns3420_code");
						oElement.NS3420Text = oGaltenixQuery.CellTextByName(0, "ns3420_text");
						oElement.NS3420Version = oGaltenixQuery.CellTextByName(0, "ns3420_revision");
						oElement.NS3420SubText = oGaltenixQuery.CellTextByName(0, "ns3420_sub_text");
						oElement.NS3420PostNo = (int)Val(oGaltenixQuery.CellTextByName(0, "ns3420_runno"));

						// A failed save ends the whole import with null, and articles saved
						// earlier are not returned. The finally block still closes the dialog and
						// the model.
						if (!oElement.Save()) {
							// We failed to save element - we stop the import
							return null;
						}
						
						// Import dynamic values
						// Get the dynamic properties...

						// V11 - non async
						QueryResult nerQuery = oConnection.ExecuteQuerySimple("galteNix", "GetPropertiesFromIfcTypeObjectAsGaltenixSpec", 
						                                    new __Array(global::Library.Functions.FromDBToInt(oTypes.RowInstanceId(i))), false);
						
						// Write the data
						ArticleFieldDataManager oFdm = null;
						oFdm = new ArticleFieldDataManager(oProject);
						oFdm.Item = oElement;
						
						// Errors in the dynamic properties do not stop the import. They are
						// collected per article number.
						cErrorTmp = _ImportDynData(nerQuery, oFdm, oWindowCache);
						if (!Empty(cErrorTmp)) {
							cError += oElement.ArticleNumber + ": "  + "\r\n" + cErrorTmp + "\r\n" + "\r\n";
						}
						
						// We reload the element - it knows "all" new information now...
						oElement.Load(null);
						
						aImportedArticles.Add(__Usual.op_Implicit(oElement));		
					}
				}
				
				return aImportedArticles;
			} 
			catch (EdmManagerException he) {
				ErrorMsgBox(Language.GetLang("LANG_ERROR"), he.Message, null);
			}
			catch (EdmException ee) {
				ErrorMsgBox(Language.GetLang("LANG_ERROR"), ee.Message, null);
			}
			finally  {
				// This runs on every exit, including the early returns, so the progress dialog and
				// temporary model are always closed.
				if (!Empty(oDlgProgress)) {
					// Close the progressBarDialog
					oDlgProgress.EndDialog(1);
				}
				
				try {
					oMgr.CloseTemporaryModel();
				} catch (EdmManagerException oe) {
					ErrorMsgBox(Language.GetLang("LANG_ERROR"), oe.Message, null);
				} catch (EdmException ee) {
					ErrorMsgBox(Language.GetLang("LANG_ERROR"), ee.Message, null);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Code block that matches an option array by its second element
		/// </summary>
		private sealed class SecondElementMatchBlock : Codeblock {
			private string _cValue;

			/// <summary>
			/// The block takes one argument, which is the option array being scanned.
			/// </summary>
			internal SecondElementMatchBlock(string cValue) : base(1) {
				_cValue = cValue;
			}

			public override __Usual Eval(params __Usual[] aArgs) {
				__Usual uItem = _BlockArg(aArgs, 0);
				// Index 1 is the second element, because this is a 0-based access on the VO array.
				return ((__Array)uItem)[1] == (__Usual)_cValue;
			}
		}
	}
}
