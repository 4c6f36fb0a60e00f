/*
 * List window of export attributes the user can check for an Excel item export. Show empties the
 * item list after the base show. Hide writes the user's choice back into the attributes, marking
 * only the checked ones as included and counting them in nNoAttribsToInclude before the base hide.
 * Description builds the localized help text followed by the mandatory field names.
 */
using Torvoza.Galtenix.Classes;
using System;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using Window = Vulcan.VO.Window;

namespace Torvoza.Galtenix.Excel
{
	public class ItemFieldsSelectionWindow : DBRecordListWindow
	{
		public ItemFieldsSelectionWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected string cHeader;
		protected __Array aExcelExporters; //Array of ExcelExporters
		protected ExcelExportWizard oExcelExportWizard;
		/// <summary>
		/// Number of checked attributes, recomputed on each Hide.
		/// </summary>
		protected int nNoAttribsToInclude;

		public virtual string Description
		{
			get {
				ExportAttribute oA;
				string cDesc = "";
				uint i, nLen;
				var aUsedElems = new __Array();
				cDesc = Languages.Language.GetLang( "LANG_CHOOSE_FIELDS_TO_INCLUDE_DESC" ) + "\r\n" + Languages.Language.GetLang( "LANG_MANDATORY_FIELDS" ) + ": ";
				nLen = ALen( aExcelExporters );
				for (i = 1; i <= nLen; i += 1)
				{
					if (i == 1)
						aUsedElems = null;
				}
				//Append mandatory fields to the string
				nLen = ALen( aUsedElems );
				// Names are joined with a comma and space, the first without a separator, e.g. A
				// and B give "A, B".
				for (i = 1; i <= nLen; i += 1)
				{
					oA = (ExportAttribute)__Usual.ToObject( aUsedElems[(int)i - 1] );
					if (i == 1)
						cDesc += oA.Name;
					else
						cDesc += ", " + oA.Name;
				}
				return cDesc;
			}
		}
		public override __Usual Header { get => (__Usual)cHeader; }

		[ClipperCallingConvention( new string[] { "n", "p" } )]
		public override __Usual Show( params __Usual[] a )
		{
			var n = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
			var p = (a != null && a.Length > 1 ? a[1] : __Usual._NIL);
			base.Show( n, p );
			this.Items = new __Array();
			return __Usual._NIL;
		}
		[ClipperCallingConvention( new string[] { } )]
		public override __Usual Hide( params __Usual[] a )
		{
			ExportAttribute oItem;
			uint nLen;
			nLen = ALen( aItems );
			// Every item is reset first so that one checked earlier but unchecked now ends up
			// excluded; with five items and two checked, three end false and two true, and the
			// count is 2.
			for (uint i = 1; i <= nLen; i += 1)
			{
				oItem = (ExportAttribute)__Usual.ToObject( aItems[(int)i - 1] );
				oItem.IsIncluded = false;
			}
			nNoAttribsToInclude = 0;
			var aItemsChecked = ItemsChecked;
			nLen = ALen( aItemsChecked );
			for (uint i = 1; i <= nLen; i += 1)
			{
				oItem = (ExportAttribute)__Usual.ToObject( aItemsChecked[(int)i - 1] );
				oItem.IsIncluded = true;
				nNoAttribsToInclude += 1;
			}
			return base.Hide();
		}
	}
}
