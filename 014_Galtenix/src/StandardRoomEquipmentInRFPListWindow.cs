/*
 * Adds a special column to the standard room's equipment list by joining article_data under the
 * alias "ad".
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Array = Vulcan.__Array;

public class StandardRoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
{
	public StandardRoomEquipmentInRFPListWindow(params Vulcan.__Usual[] args) : base(args) { }
	[ClipperCallingConvention(new string[0])]
	public override void AddSpecialColumn(params Usual[] a)
	{
		// The {0} slots take an alias, and Build is given "ad". The four ? are left unbound here.
		string lQuery = "article_data {0} ON (a.article_id={0}.article_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?)";
		Array lDescriptor = DynamicDBRecordColumnBuilder.Build(oProject.ArticleTypeWindowCache, lQuery, new Symbol("GETDYNDATA"), "ad");
		oListWindow.AddColumns(lDescriptor);
	}
}
