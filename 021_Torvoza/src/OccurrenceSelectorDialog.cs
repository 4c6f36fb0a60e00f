/// <summary>
/// Extends the list selector dialog so that the selected list row is returned as an array of three
/// numbers, taken in order from its ROOM_ID, ARTICLE_ID and QUANTITY_ID columns.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class OccurrenceSelectorDialog : Vo.Library.ListSelectorDialog
{
	public OccurrenceSelectorDialog(params Vulcan.__Usual[] args) : base(args) { }

	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public virtual Vulcan.__Array GetSelectedOccurrence(params Vulcan.__Usual[] a)
	{
		Vulcan.__Array result;
		Vulcan.VO.ListViewItem navigatableItem = GetSelectedItem;
		// When no row is selected, an empty array is returned instead of null, so callers can tell
		// "nothing chosen" by its length.
		if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(object)navigatableItem))
		{
			result = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}
		else
		{
			// Val turns each column's text into a number, and callers read the elements by
			// position: room, then article, then quantity.
			result = new Vulcan.__Array(new Vulcan.__Usual[3]
			{
				(Vulcan.__Usual)VulcanRTFuncs.Functions.Val((string)navigatableItem.GetText((Vulcan.__Usual)(Vulcan.__Symbol)"ROOM_ID")),
				(Vulcan.__Usual)VulcanRTFuncs.Functions.Val((string)navigatableItem.GetText((Vulcan.__Usual)(Vulcan.__Symbol)"ARTICLE_ID")),
				(Vulcan.__Usual)VulcanRTFuncs.Functions.Val((string)navigatableItem.GetText((Vulcan.__Usual)(Vulcan.__Symbol)"QUANTITY_ID"))
			});
		}
		return result;
	}
}
