/*
 * Extends list box selection in the article export options. After the base handler runs, the text
 * of the current list box item is read from the event. It is then passed, as both values, to
 * SetMethodResult under the CHOOSEONLYUSEDOPTION symbol.
 */
using Torvoza.Galtenix.Excel;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;

namespace Torvoza.Galtenix.Excel
{
	public class ArticleOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		[ClipperCallingConvention( new string[] { "oControlEvent" } )]
		public override __Usual ListBoxSelect( params __Usual[] a )
		{
			var c = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);
			ControlEvent oControlEvent;
			string sEvent = "";
			base.ListBoxSelect( c );
			oControlEvent = (ControlEvent)__Usual.ToObject( c );
			sEvent = (string)((ListBox)oControlEvent.Control).CurrentItem;
			SetMethodResult( new __Symbol( "CHOOSEONLYUSEDOPTION" ), sEvent, sEvent );
			return __Usual._NIL;
		}
	}
}
