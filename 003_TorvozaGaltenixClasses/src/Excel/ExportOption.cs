/*
 * Pairs a labelled option value with the exporter type it applies to. The OPTION_ constants are
 * the string keys for the known options. Label and Value are fixed at construction, while
 * ExporterType can be reassigned afterwards.
 */
namespace Torvoza.Galtenix.Classes.Excel
{
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Auto,CharSet = CharSet.Auto)]
	public class ExportOption
	{
		/// <summary>
		/// Being const, these values are copied into calling assemblies at compile time, so a
		/// changed value only reaches callers that are rebuilt.
		/// </summary>
		public const string OPTION_AGREEMENT = "Agreement";
		public const string OPTION_ARCHITECT_NO = "ArchitectNo";
		public const string OPTION_ARTICLE_FUNC_NO = "ArticleFuncNo";
		public const string OPTION_ARTICLE_LEVEL = "ArticleLevel";
		public const string OPTION_BIM_ID = "BIMID";
		public const string OPTION_BIP = "BIP";
		public const string OPTION_BUDGET_GROUP = "BudgetGroup";
		public const string OPTION_EQUIPMENT_LIST = "EquipmentList";
		public const string OPTION_EXISTING_ARTICLE_NAME = "ExistingArticleName";
		public const string OPTION_EXISTING_ARTICLE_REG_NO = "ExistingArticleRegNo";
		public const string OPTION_INCLUDE_DELETED_ROOMS = "IncludeDeletedRooms";
		public const string OPTION_NO_SUB_ARTICLES = "NoSubArticles";
		public const string OPTION_OCCURS_ROOM_LEVEL = "OccursRoomLevel";
		public const string OPTION_ONLY_USED_IN = "OnlyUsedIn";
		public const string OPTION_ORDER = "Order";
		public const string OPTION_RESPONSIBILITY = "Responsibility";
		public const string OPTION_ROOM_FUNC_NO = "RoomFuncNo";
		public const string OPTION_ROOM_FUNCTION_STRUCTURE_DEPTH = "RoomFunctionStructureDepth";
		public const string OPTION_ROOM_LEVEL = "RoomLevel";
		public const string OPTION_SPECIFICATION = "Specification";
		public const string OPTION_TENDER = "Tender";
		public const string OPTION_TENDER_GROUP = "TenderGroup";
		public const string OPTION_TENDER_LEVEL = "TenderLevel";
		public const string OPTION_ZONES = "Zones";
		
		private string cLabel;
		/// <summary>
		/// Value is typed as object, so its meaning depends on the option, and callers have to cast
		/// it to the type they expect.
		/// </summary>
		private object oValue;
		private ExporterType oExporterType;
		
		public ExportOption(string cLabel, object oValue, ExporterType oExporterType)
		{
			// The empty string is overwritten at once by the argument, so a null cLabel leaves
			// Label null.
			this.cLabel = "";
			this.cLabel = cLabel;
			this.oValue = oValue;
			this.oExporterType = oExporterType;
		}
		
		virtual public string Label
		{
			get
			{
				return this.cLabel;
			}
		}
		
		virtual public object Value
		{
			get
			{
				return this.oValue;
			}
		}
		
		virtual public ExporterType ExporterType
		{
			get
			{
				return this.oExporterType;
			}
			set
			{
				this.oExporterType = value;
			}
		}
	}
}
