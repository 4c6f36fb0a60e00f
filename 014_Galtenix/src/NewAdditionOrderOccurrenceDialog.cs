/*
 * Creates an addition-order occurrence for the offered article chosen in the dialog, in the room
 * held in nRoomId. Unlike the agreement dialog, it asks only for quantity and owner, has no
 * quantity option, and keeps the inherited ValidateData.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Library;
using Vo.ProjectLibrary;
using Vo.Library;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class NewAdditionOrderOccurrenceDialog : NewPurchaseOccurrenceDialog
{
	public NewAdditionOrderOccurrenceDialog(params Vulcan.__Usual[] args) : base(args) { }
	[ClipperCallingConvention(new string[] { })]
	public override void Ok(params __Usual[] a)
	{
		// Nothing is created or closed while validation fails, so the dialog stays open for
		// correction.
		if (!this.ValidateData(new __Usual[0]))
		{
			return;
		}
		OfferedArticle offeredArticle = (OfferedArticle)this.oOAContainer.Item;
		AdditionOrder additionOrder = (AdditionOrder)this.oItem;
		// The occurrence is tied to both the addition order and that order's agreement.
		AdditionOrderOccurrence additionOrderOccurrence = offeredArticle.CreateAdditionOrderOccurrence(additionOrder.ID, additionOrder.AgreementId, this.nRoomId);
		additionOrderOccurrence.Quantity = (int)this.oGEQuantity.Value;
		additionOrderOccurrence.Owner = (string)this.oGEOwner.Value;
		additionOrderOccurrence.Save();
		// oNewOccurrence is set before EndDialog(1), so callers that see result 1 can read the
		// saved record.
		this.oNewOccurrence = additionOrderOccurrence;
		this.EndDialog(new __Usual[]
		{
			1
		});
	}

	public override void AddQuantityElements(DynamicGUIDrawer oDrawer)
	{
		// Quantity is the only quantity field this dialog adds.
		this.oGEQuantity = new GUIElementNumeric(new __Usual[]
		{
			9,
			0
		});
		oDrawer.Add(new __Usual[]
		{
			Language.GetLang("LANG_QUANTITY") + ":",
			__Usual.op_Implicit(this.oGEQuantity)
		});
	}

	public override Offer Offer
	{
		get
		{
			AdditionOrder additionOrder = (AdditionOrder)this.oItem;
			// The offer is reached through the addition order's agreement.
			return additionOrder.Agreement.Offer;
		}
	}
}
