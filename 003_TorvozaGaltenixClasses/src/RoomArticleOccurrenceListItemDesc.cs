namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomArticleOccurrenceListItemDesc : DBRecordListItemDesc
{
/// <summary>
/// VO's Init(oAO): the record it stands for is the occurrence's article, or for a room occurrence without one
/// its offered article (what IncludeItem sorts by type), named by the article number (an offered article by its
/// tender article number, as OfferedArticleListWindow names it).
/// </summary>
public RoomArticleOccurrenceListItemDesc(ArticleOccurrence oAO)
	: this((DBItem?)oAO.Article ?? (oAO as RoomArticleOccurrence)?.OfferedArticle)
{
}

private RoomArticleOccurrenceListItemDesc(DBItem? oRecord)
	: base((Vulcan.__Usual)((oRecord as Article)?.ArticleNumber ?? (oRecord as OfferedArticle)?.TenderArticleNumber ?? ""), Vulcan.__Usual.op_Implicit((object?)oRecord))
{
}

/// <summary>
/// Type 1 keeps only articles and type 2 only offered articles. Every other type keeps everything,
/// empty items included.
/// </summary>
public override bool IncludeItem(int nType)
{
	bool ReturnValue;

	if (nType == 1)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ARTICLE"))
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else if (nType == 2)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "OFFEREDARTICLE"))
		{
			ReturnValue = true;
		}
		else
		{
			ReturnValue = false;
		}
	}
	else
	{
		ReturnValue = true;
	}
	return ReturnValue;
}
}
}
