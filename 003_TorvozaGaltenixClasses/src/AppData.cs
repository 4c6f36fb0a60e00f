
using Vulcan;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

using User = Domain.User;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The session data of the VO client: BaseAppData (connection, user, preferences, window caches)
	/// with what the VO classes read from it: the projects the user may see, the menu actions, the
	/// currencies and the runtime logger handed to each SQLQuery.
	/// </summary>
	public class AppData : BaseAppData
	{
		protected __Array aProjects = new __Array(new __Usual[0]);
		protected __Array aActions = new __Array(new __Usual[0]);
		protected __Array aCurrencies;
		protected __Array aLifetimeCostTypes;

		public AppData(cSQLConnection oConnection, string cServerName, string cDatabaseName, User oUser)
			: base(oConnection, cServerName, cDatabaseName, oUser)
		{
		}

		public virtual RuntimeLogger RuntimeLogger { get; set; }

		public virtual User CurrentUser
		{
			get { return User; }
			set { User = value; }
		}

		public virtual Vulcan.VO.AppWindow ShellWindow { get; set; }

		/// <summary>The projects of LoadProjects, as Project objects in id order.</summary>
		public virtual __Array Projects
		{
			get { return aProjects; }
			set { aProjects = value; }
		}

		/// <summary>
		/// Where the NS3420 code database lies: the "NS3420Path" preference the log-in settings write
		/// (AppControl), empty when none is set.
		/// </summary>
		public virtual string NS3420Path => global::Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue(this, "NS3420Path");

		/// <summary>The language of the database (the "language" preference).</summary>
		public virtual string cDBLang => Language;

		/// <summary>The names of the currency table, read once.</summary>
		public virtual __Array Currencies => aCurrencies ?? (aCurrencies = ReadNames("SELECT name FROM currency ORDER BY name"));

		/// <summary>The lifetime cost types (lifetimecost_category names in their order), read once; the
		/// demand and lifetime cost lists make one column per type.</summary>
		public virtual __Array LifetimeCostTypes => aLifetimeCostTypes ?? (aLifetimeCostTypes = ReadNames("SELECT name FROM lifetimecost_category ORDER BY no"));

		/// <summary>The "name" column of the statement's rows, in their order.</summary>
		private __Array ReadNames(string cStatement)
		{
			__Array aNames = new __Array(new __Usual[0]);
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(Connection, cStatement, null);
			while (oQuery.Success && !oQuery.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aNames, oQuery.FieldGetStringByName("name"));
				oQuery.Skip(1);
			}
			oQuery.Close();
			return aNames;
		}

		/// <summary>
		/// Reads the projects the user may see (the database decides per project through
		/// can_see_this_project) into Projects.
		/// </summary>
		public virtual void LoadProjects()
		{
			aProjects = new __Array(new __Usual[0]);
			Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(Connection, "SELECT id, constructor, name FROM project WHERE can_see_this_project(id) IS TRUE ORDER BY id", null);
			while (oQuery.Success && !oQuery.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aProjects, __Usual.op_Implicit(new Project(oQuery.FieldGetStringByName("constructor"), oQuery.FieldGetStringByName("id"), oQuery.FieldGetStringByName("name"), this)));
				oQuery.Skip(1);
			}
			oQuery.Close();
		}

		/// <summary>
		/// Fills the action table from which Action(n) reads, the action of id 1024 + n at number n (ids 1025 to
		/// 3003): one action for each id the windows append to their menus, tool bars and context menus. Its hyper
		/// label names the method the window calls for it (#NA where the tree names none), its caption and tool tip
		/// are the language key's text, its permission is read (3) in the group of the windows' own menus (888 where
		/// windows of several groups append it).
		/// </summary>
		public virtual void InitActions()
		{
			aActions = new __Array(1979u);
			Put(1027, "EditRFP", "LANG_OPEN_RDS", 2);
			Put(1032, "AddLevel", "LANG_NEW", 2);
			Put(1033, "EditInline", "LANG_EDIT", 2);
			Put(1035, "CreateUniqueRFP", "LANG_CREATE_UNIQUE_RFP", 2);
			Put(1036, "CreateStandardRFP", "LANG_CREATE_STANDARD_RFP", 2);
			Put(1037, "CreateDerivedRFP", "LANG_CREATE_DERIVED_RFP", 2);
			Put(1038, "CreateCopiedRFP", "LANG_CREATE_COPIED_RFP", 2);
			Put(1039, "DeleteRFP", "LANG_DELETE_RFP", 2);
			Put(1040, "ShowRFPLogWindow", "LANG_LOG", 2);
			Put(1041, "EditRoom", "LANG_OPEN_ROOM", 2);
			Put(1043, "Delete", "LANG_DELETE_STANDARD_ROOM", 2);
			Put(1048, "DeleteRoom", "LANG_DELETE_ROOM", 2);
			Put(1050, "MarkRoom", "LANG_MARK_ROOMS", 2);
			Put(1051, "UnmarkRoom", "LANG_UNDELETE", 2);
			Put(1053, "Save", "LANG_SAVE", 2);
			Put(1054, "AddLevel", "LANG_NEW", 3);
			Put(1055, "ShowRoomLogWindow", "LANG_ROOM_LOG", 2);
			Put(1059, "AddRoom", "LANG_ADD_ROOM", 2);
			Put(1062, "DeleteLevel", "LANG_DELETE", 2);
			Put(1063, "EditInline", "LANG_EDIT", 3);
			Put(1064, "DeleteLevel", "LANG_DELETE", 3);
			Put(1065, "AddStandardRoom", "LANG_ADD_STANDARD_ROOM", 2);
			Put(1069, "ArticleMenuOpenArticle", "LANG_OPEN_ARTICLE", 888);
			Put(1077, "ArticleQuantityMenuNewQuantity", "LANG_NEW_OCCURRENCE", 2);
			Put(1078, "ArticleQuantityMenuDeleteQuantity", "LANG_DELETE_OCCURRENCE", 2);
			Put(1082, "LogMenuShowQuantityLogWindow", "LANG_LOG", 2);
			Put(1085, "DynamicTabEditorAddCacheObject", "LANG_ADD", 1);
			Put(1086, "DynamicTabEditorDeleteCacheObject", "LANG_DELETE", 1);
			Put(1087, "TabEditorSaveCache", "LANG_SAVE", 1);
			Put(1090, "PrintReport", "LANG_REPORT", 888);
			Put(1091, "GoNext", "LANG_NEXT", 888);
			Put(1092, "GoPrev", "LANG_PREVIOUS", 888);
			Put(1093, "CopyRFP", "LANG_COPY_TO", 2);
			Put(1095, "DeleteRFP", "LANG_DELETE_RFP", 2);
			Put(1098, "CopyFrom", "LANG_COPY_EQUIPMENT_FROM", 2);
			Put(1119, "CreateStandardAll", "LANG_TEMPLATE", 2);
			Put(1125, "OpenYellowNote", "LANG_NOTE", 2);
			Put(1131, "CopyRFPFrom", "LANG_COPY_FROM", 2);
			Put(1133, "CreateReportCopy", "LANG_MAKE_COPY", 888);
			Put(1134, "EditCurrentReport", "LANG_EDIT", 888);
			Put(1139, "AddLevel", "LANG_NEW", 4);
			Put(1140, "DeleteLevel", "LANG_DELETE", 4);
			Put(1141, "AddLevel2", "LANG_NEW", 4);
			Put(1142, "ShowLog", "LANG_LOG", 4);
			Put(1143, "Export2Excel", "LANG_EXPORT_TO_EXCEL", 888);
			Put(1145, "NA", "", 3);
			Put(1151, "Delete", "LANG_DELETE", 4);
			Put(1154, "OpenSupplierWindow", "LANG_SUPPLIERS", 6);
			Put(1158, "AddOffer", "LANG_ADD_OFFER", 4);
			Put(1159, "AddAgreement", "LANG_AGREEMENT", 4);
			Put(1166, "EditRoomSurfaceTreatment", "LANG_ROOM_SURFACE_TREATMENT", 2);
			Put(1167, "CreateUniqueRoomSurfaceTreatment", "LANG_CREATE_UNIQUE_EQUIPMENT", 5);
			Put(1168, "CreateStandardRoomSurfaceTreatment", "LANG_CREATE_STANDARD_EQUIPMENT", 5);
			Put(1169, "CreateDerivedRoomSurfaceTreatment", "LANG_CREATE_DERIVED_EQUIPMENT", 5);
			Put(1170, "CreateCopiedRoomSurfaceTreatment", "LANG_CREATE_COPIED_EQUIPMENT", 5);
			Put(1171, "DeleteRoomSurfaceTreatment", "LANG_DELETE_EQUIPMENT", 5);
			Put(1179, "AddSurfaceTreatmentGE", "LANG_ADD_TREATMENT", 1);
			Put(1186, "SwitchIfcViewer", "LANG_IFC_VIEWER", 888);
			Put(1188, "IFCCheckEquipment", "LANG_IFC_COMPARE_DB_AND_MODEL", 2);
			Put(1189, "AddLevel4", "LANG_SUBGROUP", 4);
			Put(1191, "AddYesNoCommentGE", "LANG_YESNO", 1);
			Put(1192, "AddYesNoCountCommentGE", "LANG_COUNT", 1);
			Put(1197, "AddAlternativeOfferedArticle", "LANG_OFFERED_ARTICLE", 4);
			Put(1198, "OpenTenderArticle", "LANG_TENDER_ARTICLE", 4);
			Put(1199, "OpenTenderArticleSpesification", "LANG_SPESIFICATION", 4);
			Put(1201, "Export2Word", "LANG_EXPORT_TO_WORD", 888);
			Put(1203, "PropertiesMenuCommand", "LANG_PROPERTIES", 4);
			Put(1204, "AddMenuCommand", "LANG_ADD", 4);
			Put(1205, "AddMenuCommand", "LANG_ADD", 4);
			Put(1206, "AddOccurrence", "LANG_ADD_OCCURRENCE", 4);
			Put(1207, "AddMenuCommand", "LANG_ADD", 4);
			Put(1208, "AddMenuCommand", "LANG_ADD", 4);
			Put(1210, "SwitchIfcDataView", "LANG_IFC", 888);
			Put(1211, "CopyRFPFromUnique", "LANG_COPY_ROOM_DATA_FROM_ROOM", 2);
			Put(1212, "NA", "LANG_COPY_TO", 2);
			Put(1213, "CopyTo", "LANG_COPY_EQUIPMENT_TO", 2);
			Put(1217, "AddSystemClassification", "LANG_ADD_NEW_SYSTEM_CLASSIFICATION", 6);
			Put(1219, "DeleteLevel", "LANG_DELETE", 6);
			Put(1223, "NA", "LANG_ADD_DYNAMIC_FIELD", 2);
			Put(1224, "ShowFunctionProgramLogWindow", "LANG_LOG", 2);
			Put(1225, "Save", "LANG_SAVE", 2);
			Put(1226, "PrintReport", "LANG_REPORT", 2);
			Put(1230, "AddComponent", "LANG_NEW_COMPONENT", 6);
			Put(1235, "RenameLevel", "LANG_RENAME_LEVEL", 6);
			Put(1236, "ShowAllChildSystems", "LANG_SHOW_ALL_SYSTEMS", 6);
			Put(1237, "ShowAllChildSystemsWithComponents", "LANG_SHOW_ALL_SYSTEMS_WITH_COMPONENTS", 6);
			Put(1238, "OpenPurchaseSummaryOccurrenceWindow", "LANG_PURCHASE", 888);
			Put(1239, "Save", "LANG_SAVE", 6);
			Put(1240, "AddSystem", "LANG_NEW_SYSTEM", 6);
			Put(1241, "SelectAll", "LANG_SELECT_ALL", 4);
			Put(1242, "DeselectAll", "LANG_DESELECT_ALL", 4);
			Put(1246, "DoOpenMenuCommand", "LANG_OPEN", 4);
			Put(1247, "NA", "LANG_SYSTEM", 6);
			Put(1262, "SwitchArticle", "LANG_SWITCH_ARTICLE", 2);
			Put(1265, "ExportArticlesToExcel", "LANG_EXPORT_TO_EXCEL", 4);
			Put(1266, "ImportOfferedArticlesFromExcel", "LANG_IMPORT_FROM_EXCEL", 4);
			Put(1267, "EditStdRFP", "LANG_OPEN_STANDARDROOM", 2);
			Put(1269, "EditStdRoomSurfaceTreatment", "LANG_OPEN_STANDARDROOM", 5);
			Put(1270, "RefreshTab", "LANG_REFRESH", 1);
			Put(1271, "Refresh", "LANG_REFRESH", 2);
			Put(1280, "AddInline", "LANG_NEW", 6);
			Put(1281, "DeleteLevel", "LANG_DELETE", 6);
			Put(1282, "Edit", "LANG_EDIT", 6);
			Put(1283, "OpenOfferedArticleSpesification", "LANG_SPESIFICATION", 4);
			Put(1284, "DoOpenMenuCommand", "LANG_OPEN_OFFERED_ARTICLE", 4);
			Put(1292, "SearchAdvanced", "LANG_SEARCH", 888);
			Put(1294, "CopyRoom", "LANG_COPY_ROOM", 2);
			Put(1296, "AddMenuCommand", "LANG_ADD", 6);
			Put(1297, "Delete", "LANG_DELETE", 6);
			Put(1298, "NA", "LANG_MIDAFEN_MAINTENANCE", 6);
			Put(1301, "OpenTdbMaintenanceWindow", "LANG_MIDAFEN_MAINTENANCE", 6);
			Put(1304, "NA", "LANG_MIDAFEN_MAINTENANCE", 6);
			Put(1305, "AddNewGrouping", "LANG_NEW_GROUPING", 6);
			Put(1306, "IfcSync", "LANG_IFC_SYNC", 888);
			Put(1310, "IfcExport", "LANG_EXPORT", 888);
			Put(1317, "IfcEditObject", "LANG_EDIT", 2);
			Put(1318, "IfcDeleteObject", "LANG_DELETE", 2);
			Put(1320, "EditColumnSettings", "LANG_EDIT_COLUMN_SETTINGS", 888);
			Put(1324, "Copy", "LANG_COPY", 1);
			Put(1325, "CopyMultiple", "LANG_COPY_MULTIPLE", 1);
			Put(1326, "Paste", "LANG_PASTE", 1);
			Put(1334, "NA", "LANG_CONSIGNATION", 7);
			Put(1335, "RemoveFromConsignation", "LANG_DELETE", 7);
			Put(1336, "AddLevel2", "LANG_NEW", 2);
			Put(1338, "AddInline", "LANG_NEW_ZONETYPE", 2);
			Put(1339, "DeleteLevel", "LANG_DELETE_ZONE", 2);
			Put(1340, "EditInline", "LANG_EDIT_ZONE", 2);
			Put(1344, "DownloadFiles", "LANG_MIDAFEN_DOWNLOAD_ALL_FILES", 6);
			Put(1345, "IfcImportMenu", "LANG_IMPORT_IFC", 2);
			Put(1351, "SwitchIfcPropertyWindow", "LANG_IFC_PROPERTIES", 888);
			Put(1352, "DeleteAllLevels", "LANG_DELETE_ALL", 2);
			Put(1353, "IFCHighlightArticleSpaceOccurrences", "LANG_SHOW_IN_IFC_VIEWER", 3);
			Put(1354, "NA", "", 2);
			Put(1365, "AddInline", "LANG_NEW", 888);
			Put(1366, "DeleteLevelItem", "LANG_DELETE", 888);
			Put(1367, "EditInline", "LANG_EDIT", 888);
			Put(1370, "ReconnectIfc", "LANG_MODEL_CONNECTION", 6);
			Put(1373, "ArticleMenuNewChildArticle", "LANG_NEW_CHILD_ARTICLE", 3);
			Put(1376, "ShowRoomInArchiCAD", "LANG_SHOW_IN_ARCHICAD", 2);
			Put(1377, "CopyRoomTemplate", "LANG_COPY_ROOM_TEMPLATE", 2);
			Put(1379, "EditDerivedData", "LANG_DERIVED_VALUES", 2);
			Put(1385, "ShowInRevit", "LANG_SHOW_IN_REVIT", 2);
			Put(1386, "NA", "LANG_ZONE", 2);
			Put(1387, "OpenEquipmentList", "LANG_OPEN_EQUIPMENT_LIST", 3);
			Put(1389, "SwitchArticle", "LANG_SWITCH_ARTICLE", 3);
			Put(1393, "MoveLevel", "LANG_MOVE", 2);
			Put(1394, "CopyLevel", "LANG_COPY", 2);
			Put(3001, "ChangeQuantity", "LANG_CHANGE_CONSIGNATION_QUANTITY", 7);
			Put(3002, "NA", "LANG_CONSIGNATION", 7);
			Put(3003, "NA", "LANG_CONSIGNATION", 7);
		}

		/// <summary>The action nAID calling cMethod, captioned by cLangKey, at number nAID - 1024.</summary>
		private void Put(int nAID, string cMethod, string cLangKey, int nPermissionGroup)
		{
			string cText = Languages.Language.GetLang(cLangKey);
			aActions.__SetElement(__Usual.op_Implicit(new Action(nAID, 133, 0, cText, 3, nPermissionGroup, new Vulcan.VO.HyperLabel(new __Symbol(cMethod), cText, cText, cText))), nAID - 1025);
		}

		/// <summary>The action with the 1-based number nIndex, or null when there is none.</summary>
		public virtual Action Action(int nIndex)
		{
			if (nIndex < 1 || nIndex > (int)VulcanRTFuncs.Functions.ALen(aActions))
			{
				return null;
			}
			return (Action)__Usual.ToObject(aActions.__GetElement(nIndex - 1));
		}

		public virtual void ReadPrefsFromDbAndRegistry()
		{
			ReadPreferences();
		}

		/// <summary>A preference of this user (registry), read back first by GetPreference.</summary>
		public virtual void SetPreferenceValue(string cKey, string cValue)
		{
			SetUserPreferenceValue(cKey, cValue);
		}

		/// <summary>The RFP (room function programme) windows are the room data sheet windows.</summary>
		public virtual Domain.DynGui.WindowCache RFPWindowCache => RdsWindowCache;

		public virtual void InvalidateRFPWindowCache()
		{
			InvalidateRdsWindowCache();
		}
	}
}
