/*
 * Manages the room occurrences of one offered article within an agreement, and checks the
 * agreement's lock before each editing command. Adding opens NewAgreementOccurrenceDialog with
 * this window, the project, the agreement and the article. Moving, deleting, editing quantities
 * and switching alternatives all show an information box and stop when oAgreement.Locked is set.
 * Otherwise they work on the selected records, save each occurrence directly, and then refresh
 * this window or the article window. MenuInit enables menu items from the current selection and
 * rebuilds the alternatives submenu, and MenuCommand applies the chosen alternative to every
 * selected occurrence.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Data;
using Vulcan.Graphics;
using Vulcan.Internal;
using Vulcan.VRT;
using Library;
using Library.cs_modlib;
using Vo.ProjectLibrary;
using Vo.Library;


/// <summary>
/// Window over AgreementOccurrence records. GetOccurrenceObjectsFromItem restricts them to the
/// agreement held in oAgreement.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class AgreementOIRWin : PurchaseOccurrenceInRoomWindow
{
	/// <summary>
	/// Cursor ids handed to Pointer: the hourglass is set around slow work and the arrow is
	/// restored afterwards.
	/// </summary>
	private const int PointerHourGlass = 5;
	private const int PointerArrow = 6;

	/// <summary>
	/// The agreement whose lock gates every editing command and whose ID filters the occurrences.
	/// Nothing here assigns it except the Agreement setter, so it must be set before any command
	/// runs.
	/// </summary>
	protected Agreement oAgreement;

	/// <summary>
	/// oItem must be an OfferedArticle, because the cast throws for anything else.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public override void AddOccurrence(params __Usual[] a)
	{
		if (this.oAgreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			return;
		}
		OfferedArticle offeredArticle = (OfferedArticle)this.oItem;
		__Usual[] array = new __Usual[]
		{
			this,
			this.oProject,
			this.oAgreement,
			offeredArticle
		};
		NewAgreementOccurrenceDialog newAgreementOccurrenceDialog = new NewAgreementOccurrenceDialog(array);
		__Usual[] showArgs = new __Usual[1];
		showArgs[0] = 3;
		newAgreementOccurrenceDialog.Show(showArgs);
		// NewAgreementOccurrenceDialog.Ok ends with result 1 only after it has saved the new
		// occurrence, so a refresh happens only when something was actually added.
		if (newAgreementOccurrenceDialog.Result == 1)
		{
			this.Refresh(new __Usual[0]);
			// The owner is sent RELOAD only if it has such a method, so owners without one are
			// left alone.
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "RELOAD"))
			{
				VulcanRTFuncs.Functions.Send(new __Usual[]
				{
					this.Owner,
					new __Symbol("RELOAD")
				});
			}
		}
	}

	/// <summary>
	/// Write-only, so the agreement can be replaced but not read back through this property.
	/// </summary>
	public override Agreement Agreement
	{
		set
		{
			this.oAgreement = value;
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void ChangeRoomPlacement(params __Usual[] a)
	{
		if (this.oAgreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			return;
		}
		AgreementOccurrence agreementOccurrence = (AgreementOccurrence)this.GetSelectedDBRecord(new __Usual[0]);
		if (!VulcanRTFuncs.Functions.Empty(agreementOccurrence))
		{
			// The SQL filter offers only rooms whose id appears in room_equipment_type.
			RoomChooseDialog roomChooseDialog = new RoomChooseDialog((Window)this.oParent, this.oProject, false, "r.id IN (SELECT room_id FROM room_equipment_type)", false);
			roomChooseDialog.Caption = Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
			// The arrow is shown while the modal chooser is open, and the hourglass is shown
			// during the save; the final assignment restores the arrow whatever the user chose.
			this.Pointer = new Pointer(new __Usual[]
			{
				PointerArrow
			});
			roomChooseDialog.Show(new __Usual[]
			{
				3
			});
			this.Pointer = new Pointer(new __Usual[]
			{
				PointerHourGlass
			});
			if (roomChooseDialog.Result == 1)
			{
				Room room = (Room)roomChooseDialog.ChoosenItem;
				if (!VulcanRTFuncs.Functions.Empty(room))
				{
					// The move is saved only after the user confirms in a box naming the target
					// room's function number. The occurrence's RoomId is overwritten in place.
					if (Library.Functions.YesNoBox("", Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + room.RoomFunctionNumber + "\r\n" + "\r\n" + Language.GetLang("LANG_CONFIRM_CONTINUE"), this))
					{
						agreementOccurrence.RoomId = room.ID;
						agreementOccurrence.Save();
						this.Refresh(new __Usual[0]);
					}
				}
			}
			this.Pointer = new Pointer(new __Usual[]
			{
				PointerArrow
			});
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void DoOpenMenuCommand(params __Usual[] a)
	{
		// Passes null because Properties ignores its argument and edits the selected record
		// instead.
		this.DoOpen(null);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void PropertiesMenuCommand(params __Usual[] a)
	{
		this.Properties(null);
	}

	[ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] a)
	{
		if (this.oAgreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			return;
		}
		base.Delete(new __Usual[0]);
	}

	/// <summary>
	/// Editing is opened only when the user's TenderRights equals 1. For any other value, opening
	/// does nothing.
	/// </summary>
	public override void DoOpen(DBRecord oItem)
	{
		if ((int)this.oProject.User.TenderRights == 1)
		{
			this.Properties(oItem);
		}
	}

	/// <summary>
	/// Returns an empty array, after writing a diagnostic and the item to console output, when the
	/// item is not an OFFEREDARTICLE. Otherwise it returns only the article's occurrences for this
	/// agreement's ID.
	/// </summary>
	public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
	{
		if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
		{
			VulcanRTFuncs.Functions.QOut("AgreementArticleAggregatedOccurrenceWindow:GetOccurrenceObjectsFromItem() item is not a OfferedArticle");
			VulcanRTFuncs.Functions.QOut(oItem);
			return new __Array(new __Usual[0]);
		}
		return ((OfferedArticle)oItem).AgreementOccurrences(this.oAgreement.ID);
	}

	[ClipperCallingConvention(new string[]
	{
		"oEvent"
	})]
	public override __Usual MenuCommand(params __Usual[] a)
	{
		__Usual oEvent = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;
		// Only commands whose hyperlabel name is OAALTERNATIVES are handled here. The label's
		// Cargo carries the OfferedArticle to switch to.
		if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == new __Symbol("OAALTERNATIVES"))
		{
			if (this.oAgreement.Locked)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
				// Even when the agreement is locked, the event is still passed to the base class.
				return base.MenuCommand(new __Usual[]
				{
					oEvent
				});
			}
			this.Pointer = new Pointer(new __Usual[]
			{
				PointerHourGlass
			});
			HyperLabelWithCargo hyperLabelWithCargo = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
			__Array selectedDBRecords = this.GetSelectedDBRecords(new __Usual[0]);
			int count = (int)VulcanRTFuncs.Functions.ALen(selectedDBRecords);
			for (int i = 1; i <= count; i++)
			{
				AgreementOccurrence agreementOccurrence = (AgreementOccurrence)__Usual.ToObject(selectedDBRecords.__GetElement(i - 1));
				// All selected placements are switched to the same alternative and each is saved
				// on its own. The lock is checked before this loop.
				agreementOccurrence.OfferedArticle = (OfferedArticle)__Usual.ToObject(hyperLabelWithCargo.Cargo);
				agreementOccurrence.Save();
			}
			// The article window is refreshed instead of this one because each occurrence now
			// points at a different offered article.
			this.oArticleWin.Refresh(new __Usual[0]);
			this.Pointer = new Pointer(new __Usual[]
			{
				PointerArrow
			});
		}
		// Every command, handled here or not, reaches the base MenuCommand.
		return base.MenuCommand(new __Usual[]
		{
			oEvent
		});
	}

	[ClipperCallingConvention(new string[]
	{
		"oMenuInitEvent"
	})]
	public override __Usual MenuInit(params __Usual[] a)
	{
		// Does nothing for an empty init event, and returns NIL in every case.
		__Usual oMenuInitEvent = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;
		if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
		{
			_Menu oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
			// Item 1076 follows whether the selected purchase occurrence has a ListType: it is
			// disabled when ListType is empty.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetSelectedDBRecord(new __Usual[0]), "PURCHASEOCCURRENCE"))
			{
				PurchaseOccurrence purchaseOccurrence = (PurchaseOccurrence)this.GetSelectedDBRecord(new __Usual[0]);
				if (VulcanRTFuncs.Functions.Empty(purchaseOccurrence.ListType))
				{
					oMenu.DisableItem(new __Usual[]
					{
						1076
					});
				}
				else
				{
					oMenu.EnableItem(new __Usual[]
					{
						1076
					});
				}
			}
			if (!VulcanRTFuncs.Functions.Empty(oMenu))
			{
				oMenu.EnableItem(new __Usual[]
				{
					1206
				});
				// Item 1151 needs at least one selected record. Items 1202 and 1203 need exactly
				// one, so with two selected all three checks give 1151 enabled and 1202 and 1203
				// disabled.
				if (this.SelectedCount == 0)
				{
					oMenu.DisableItem(new __Usual[]
					{
						1151
					});
				}
				else
				{
					oMenu.EnableItem(new __Usual[]
					{
						1151
					});
				}
				if (this.SelectedCount == 1)
				{
					oMenu.EnableItem(new __Usual[]
					{
						1202
					});
					oMenu.EnableItem(new __Usual[]
					{
						1203
					});
				}
				else
				{
					oMenu.DisableItem(new __Usual[]
					{
						1202
					});
					oMenu.DisableItem(new __Usual[]
					{
						1203
					});
				}
				// Only the alternatives menu is rebuilt, and its entries come from the offered
				// article of the single selected occurrence.
				if (VulcanRTFuncs.Functions.IsInstanceOf(oMenu, "AGREEMENTOIRALTERNATIVEMENU"))
				{
					AgreementOccurrence agreementOccurrence = (AgreementOccurrence)this.GetSelectedDBRecord(new __Usual[0]);
					if (!VulcanRTFuncs.Functions.Empty(agreementOccurrence))
					{
						AgreementOIRAlternativeMenu agreementOIRAlternativeMenu = (AgreementOIRAlternativeMenu)oMenu;
						this.Pointer = new Pointer(new __Usual[]
						{
							PointerHourGlass
						});
						agreementOIRAlternativeMenu.RebuildFromArray((OfferedArticle)agreementOccurrence.Item);
						this.Pointer = new Pointer(new __Usual[]
						{
							PointerArrow
						});
					}
				}
			}
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Returns null when the agreement is locked or nothing is selected. The oItem argument is not
	/// used.
	/// </summary>
	public override DBRecord Properties(DBRecord oItem)
	{
		if (this.oAgreement.Locked)
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_AGREEMENT_IS_LOCKED"), Language.GetLang("LANG_AGREEMENT_IS_LOCKED_DESC"), this);
			return null;
		}
		AgreementOccurrence agreementOccurrence = (AgreementOccurrence)this.GetSelectedDBRecord(new __Usual[0]);
		if (VulcanRTFuncs.Functions.Empty(agreementOccurrence))
		{
			return null;
		}
		// The edit dialog keeps reopening until the values pass validation and are saved, or until
		// the user cancels.
		bool flag = true;
		while (flag)
		{
			// The drawer and its fields are rebuilt on every pass. Their defaults come from the
			// stored occurrence, so a rejected entry reopens with the saved values rather than the
			// rejected ones.
			DynamicGUIDrawer dynamicGUIDrawer = new DynamicGUIDrawer(new __Usual[0]);
			GUIElement guiElement = new GUIElementNumeric(new __Usual[]
			{
				9,
				0
			});
			guiElement.DefaultVal = agreementOccurrence.Quantity;
			dynamicGUIDrawer.Add(new __Usual[]
			{
				Language.GetLang("LANG_QUANTITY"),
				guiElement
			});
			guiElement = new GUIElementNumeric(new __Usual[]
			{
				9,
				0
			});
			guiElement.DefaultVal = agreementOccurrence.QuantityOption;
			dynamicGUIDrawer.Add(new __Usual[]
			{
				Language.GetLang("LANG_QUANTITY_OPTION"),
				guiElement
			});
			guiElement = new GUIElementComboBox(new __Usual[]
			{
				this.oProject.ArticleOwner,
				5
			});
			guiElement.DefaultVal = agreementOccurrence.Owner;
			dynamicGUIDrawer.Add(new __Usual[]
			{
				Language.GetLang("LANG_OWNER"),
				guiElement
			});
			DynamicGUIDialog dynamicGUIDialog = new DynamicGUIDialog(new __Usual[]
			{
				this,
				1,
				Language.GetLang("LANG_EDIT"),
				dynamicGUIDrawer
			});
			dynamicGUIDialog.Show(new __Usual[0]);
			if (dynamicGUIDialog.Result != 1)
			{
				break;
			}
			// Values come back in the order the fields were added: quantity, quantity option,
			// owner.
			__Array values = dynamicGUIDialog.Values;
			// A quantity and a quantity option cannot both be set. For example, 5 and 0 is saved,
			// 5 and 2 is refused, and -1 with 0 is refused as negative.
			if (values.__GetElement(0) > 0 && values.__GetElement(1) > 0)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_QUANTITY_AND_QUANTITY_OPTION_BOTH_WITH_VALUE"), this);
			}
			else
			{
				if (values.__GetElement(0) < 0 || values.__GetElement(1) < 0)
				{
					Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
				}
				else
				{
					agreementOccurrence.Quantity = (int)values.__GetElement(0);
					agreementOccurrence.QuantityOption = (int)values.__GetElement(1);
					agreementOccurrence.Owner = (string)values.__GetElement(2);
					agreementOccurrence.Save();
					// The UPDATE notification lets the list show the new values without a full
					// refresh.
					this._UpdateItem(agreementOccurrence, new __Symbol("UPDATE"));
					flag = false;
				}
			}
		}
		// After a cancel the same occurrence is returned unchanged, which is different from the
		// null returned for a lock or an empty selection.
		return agreementOccurrence;
	}
}
