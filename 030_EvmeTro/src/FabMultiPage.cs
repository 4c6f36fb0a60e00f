namespace EvmeTro
{
	/// <summary>
	/// A multi-page picture of fabpaint.dll (such as a TIFF with several pages). A page taken out
	/// of it with MultiLockPage is a FabPaintLib that holds this container and gives its page
	/// back here when it is destroyed.
	/// </summary>
	public class FabMultiPage
	{
		public unsafe void* pMultiPage;

		public virtual unsafe void UnlockPage(FabPaintLib oPage, bool lApplyChange)
		{
			if (pMultiPage != null && oPage.IsValid)
			{
				Functions.MultiUnlockPage(pMultiPage, oPage.pDibObject, lApplyChange);
			}
		}
	}
}
