/*
 * Creates a new agreement occurrence for the offered article chosen in the dialog, in the room
 * held in nRoomId. It adds both a quantity field and a quantity-option field. ValidateData refuses
 * an entry where both are positive or either is negative, and Ok saves the occurrence only after
 * that check passes.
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
public class NewAgreementOccurrenceDialog : NewPurchaseOccurrenceDialog
{
	public NewAgreementOccurrenceDialog(params Vulcan.__Usual[] args) : base(args) { }
	/// <summary>
	/// Created in AddQuantityElements, which must run before Ok or ValidateData reads its Value.
	/// </summary>
	protected GUIElementNumeric oGEQuantityOption;

	[ClipperCallingConvention(new string[] { })]
	public override void Ok(params __Usual[] a)
	{
		if (!this.ValidateData(new __Usual[0]))
		{
			return;
		}
		OfferedArticle offeredArticle = (OfferedArticle)this.oOAContainer.Item;
		Agreement agreement = (Agreement)this.oItem;
		// The occurrence is created from the chosen article for this agreement's ID and the chosen
		// room, and is then filled in and saved.
		AgreementOccurrence agreementOccurrence = offeredArticle.CreateAgreementOccurrence(agreement.ID, this.nRoomId);
		agreementOccurrence.Quantity = (int)this.oGEQuantity.Value;
		agreementOccurrence.QuantityOption = (int)this.oGEQuantityOption.Value;
		agreementOccurrence.Owner = (string)this.oGEOwner.Value;
		agreementOccurrence.Save();
		this.oNewOccurrence = agreementOccurrence;
		// Result 1 is what AgreementOIRWin.AddOccurrence checks before it refreshes.
		this.EndDialog(new __Usual[]
		{
			1
		});
	}

	public override void AddQuantityElements(DynamicGUIDrawer oDrawer)
	{
		this.oGEQuantity = new GUIElementNumeric(new __Usual[]
		{
			9,
			0
		});
		this.oGEQuantityOption = new GUIElementNumeric(new __Usual[]
		{
			9,
			0
		});
		oDrawer.Add(new __Usual[]
		{
			Language.GetLang("LANG_QUANTITY") + ":",
			__Usual.op_Implicit(this.oGEQuantity)
		});
		oDrawer.Add(new __Usual[]
		{
			Language.GetLang("LANG_QUANTITY_OPTION") + ":",
			__Usual.op_Implicit(this.oGEQuantityOption)
		});
	}

	public override Offer Offer
	{
		get
		{
			Agreement agreement = (Agreement)this.oItem;
			return agreement.Offer;
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool ValidateData(params __Usual[] a)
	{
		// The base checks run first, and the quantity rules are applied only when those pass.
		if (!base.ValidateData(new __Usual[0]))
		{
			return false;
		}
		// At most one of the two amounts may be positive. For example, quantity 4 with option 0
		// passes, 4 with 3 fails, and 0 with 0 passes.
		if (this.oGEQuantity.Value > 0 && this.oGEQuantityOption.Value > 0)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_QUANTITY_AND_QUANTITY_OPTION_BOTH_WITH_VALUE"), this);
			return false;
		}
		// A negative value in either field is refused even when the other field is zero.
		if (this.oGEQuantity.Value < 0 || this.oGEQuantityOption.Value < 0)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
			return false;
		}
		return true;
	}
}
