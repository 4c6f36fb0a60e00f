/*
 * Lists the equipment of a standard room in the RFP tab and adds columns of dynamic article data.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Domain;
using Torvoza.Galtenix.Classes;
namespace Torvoza.Galtenix.GUI
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
	{
		public StandardRoomEquipmentInRFPListWindow(params Vulcan.__Usual[] args) : base(args) { }
		[ClipperCallingConvention(new string[] { })]
		override public void AddSpecialColumn(params __Usual[] a)
		{
			// The template joins article_data under the alias put in for {0}. The four ? markers
			// are positional parameters for flag_no, group_no, group_element_no and field_no.
			string cTable = "article_data {0} ON (a.article_id={0}.article_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?)";
			__Array aColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleTypeWindowCache, cTable, new __Symbol("GETDYNDATA"), "ad");
			oListWindow.AddColumns(aColumns);
		}
	}
}
