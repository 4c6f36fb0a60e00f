/*
 * Lists the occurrences of an order's offered articles and lets the user move them to another
 * room, edit, open or delete them. The Order property must be set before these commands run,
 * because the lock checks read oOrder.Locked without testing for null. The open and properties
 * menu commands both lead to Properties, which edits the selected record through a generated
 * dialog. MenuInit enables or disables commands from the current selection.
 */
using Vo.ProjectLibrary;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Midafen {
	public class OrderOIRWin : PurchaseOccurrenceInRoomWindow {
		public OrderOIRWin(params Vulcan.__Usual[] args) : base(args) { }


		/// <summary>
		/// Menu item IDs that MenuInit enables or disables according to the selection.
		/// </summary>
		private const int IDM_TENDERMAINWIN_SET_PROCUREMENT = 1076;
		private const int IDM_VOMENU_DELETE = 1151;
		private const int IDM_VOMENU_OPEN = 1202;
		private const int IDM_VOMENU_PROP = 1203;

		protected Order oOrder;

		#region Declare methods

		/// <summary>
		/// Moves the selected occurrence to another room. After the lock check it opens a room
		/// chooser. Only when the dialog returns 1, a room was chosen and the user confirms does it
		/// set RoomId, save and refresh the list. The confirmation text includes the target room's
		/// function number.
		/// </summary>
		public virtual void ChangeRoomPlacement(params __Usual[] a) {
			RoomChooseDialog oRoomChooseDialog;
			OrderOccurrence oOccurrence;

			if (oOrder.Locked) {
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
			} else {
				oOccurrence = (OrderOccurrence)GetSelectedDBRecord();
				if (oOccurrence != null) {
					oRoomChooseDialog = new RoomChooseDialog((Vulcan.VO.Window)__Usual.ToObject(Owner), oProject, false);
					oRoomChooseDialog.Caption = Language.Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
					this.Pointer = new Vulcan.VO.Pointer(6);
					oRoomChooseDialog.Show(3);
					this.Pointer = new Vulcan.VO.Pointer(5);
					if (oRoomChooseDialog.Result == 1) {
						global::Torvoza.Galtenix.Classes.Room oRoom;
						oRoom = (global::Torvoza.Galtenix.Classes.Room)oRoomChooseDialog.ChoosenItem;
						if (oRoom != null) {
							if (global::Library.Functions.YesNoBox("", Language.Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + oRoom.RoomFunctionNumber + "\r\n" + "\r\n" + Language.Language.GetLang("LANG_CONFIRM_CONTINUE"), this)) {
								oOccurrence.RoomId = oRoom.ID;
								oOccurrence.Save();
								Refresh();
							}
						}
					}
					this.Pointer = new Vulcan.VO.Pointer(6);
				}
			}
		}


		/// <summary>
		/// Passing null works because Properties edits the currently selected record and ignores
		/// its argument.
		/// </summary>
		public virtual void DoOpenMenuCommand(params __Usual[] a) {
			DoOpen((DBRecord)null);
		}


		public virtual void PropertiesMenuCommand(params __Usual[] a) {
			Properties((DBRecord)null);
		}


		public override void Delete(params __Usual[] a) {
			// Only users whose TenderRights equals 1 may delete. For any other value the command
			// does nothing and shows no message.
			if ((int)oProject.User.TenderRights == 1) {
				if (oOrder.Locked) {
					global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
				} else {
					base.Delete();
				}
			}
		}

		public override void DoOpen(DBRecord oItem) {
			// Opening is allowed only when TenderRights is 1 or lower; a value of 2, for example,
			// makes the call do nothing.
			if (!((int)oProject.User.TenderRights > 1)) {
				Properties(oItem);
			}
		}

		public virtual Order Order {
			get {
				return oOrder;
			}
			set {
				oOrder = value;
			}
		}

		/// <summary>
		/// Returns the order occurrences of an offered article for this window's order and its
		/// agreement. It returns an empty array when the item is not an OfferedArticle, after
		/// printing it to the console, or when no order is set.
		/// </summary>
		public override __Array GetOccurrenceObjectsFromItem(DBItem oItem) {

			if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE")) {
				VulcanRTFuncs.Functions.QOut("TenderGroupOIRWin:GetOccurrenceObjectsFromItem() item is not a tenderarticle");
				VulcanRTFuncs.Functions.QOut(__Usual.op_Implicit(oItem));
				return new __Array(new __Usual[0]);
			}

			OfferedArticle oArticle;
			oArticle = (OfferedArticle)oItem;

			if (this.oOrder != null) {
				// Determine if this is an additionorder or an ordinary order
				if (VulcanRTFuncs.Functions.IsInstanceOf(this.oOrder, "ADDITIONORDER")) {
					return oArticle.AdditionOrderOccurrences(oOrder.ID, oOrder.AgreementId);
				} else {
					return oArticle.OrderOccurrences(oOrder.ID, oOrder.AgreementId);
				}
			} else {
				return new __Array(new __Usual[0]);
			}
		}


		/// <summary>
		/// The first argument is the init event, and its Menu property is read. A missing or empty
		/// event leaves the menu untouched. Example: with two rows selected, Delete is enabled
		/// while Open and Properties are disabled, since those act on a single record.
		/// </summary>
		public override __Usual MenuInit(params __Usual[] a) {
			__Usual oMenuInitEvent = default(__Usual);
			_Menu oMenu;

			if (a != null && a.Length > 0) {
				oMenuInitEvent = a[0];
			}

			if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent)) {
				oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"));
				if (oMenu != null) {

					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(GetSelectedDBRecord()), "PURCHASEOCCURRENCE")) {

						PurchaseOccurrence oPurchaseOccurrence;
						oPurchaseOccurrence = (PurchaseOccurrence)GetSelectedDBRecord();

						// The procurement command is offered only for purchase occurrences with a
						// non-empty ListType.
						if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oPurchaseOccurrence.ListType))) {
							oMenu.DisableItem(IDM_TENDERMAINWIN_SET_PROCUREMENT);
						} else {
							oMenu.EnableItem(IDM_TENDERMAINWIN_SET_PROCUREMENT);
						}

					}

					if (this.SelectedCount == 0) {
						oMenu.DisableItem(IDM_VOMENU_DELETE);
					} else {
						oMenu.EnableItem(IDM_VOMENU_DELETE);
					}

					if (this.SelectedCount == 1) {
						oMenu.EnableItem(IDM_VOMENU_OPEN);
						oMenu.EnableItem(IDM_VOMENU_PROP);
					} else {
						oMenu.DisableItem(IDM_VOMENU_OPEN);
						oMenu.DisableItem(IDM_VOMENU_PROP);
					}

				}
			}

			return __Usual._NIL;
		}


		/// <summary>
		/// Edits the quantity and owner of the selected occurrence. Returns null when the order is
		/// locked or nothing is selected, and otherwise returns the occurrence, even when the
		/// dialog was cancelled.
		/// </summary>
		public override DBRecord Properties(DBRecord oItem) {
			OrderOccurrence oOrderOccurrence;
			DynamicGUIDialog oDynFrm;
			DynamicGUIDrawer oDynGui;
			GUIElement oElement;
			__Array aRes;
			bool lOk;
			int nOriginalQuantity;

			if (oOrder.Locked) {
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ORDER_IS_LOCKED"), Language.Language.GetLang("LANG_ORDER_IS_LOCKED_DESC"), this);
				return null;
			}

			oOrderOccurrence = (OrderOccurrence)GetSelectedDBRecord();
			if (oOrderOccurrence == null) {
				return null;
			}

			lOk = true;
			nOriginalQuantity = oOrderOccurrence.Quantity;
			// The dialog is rebuilt and shown again while validation fails; the loop ends on
			// success or cancel. Defaults come from the unchanged record, so after entering -3 the
			// user sees the old quantity again, not -3.
			while (lOk) {
				oDynGui = new DynamicGUIDrawer();

				oElement = new GUIElementNumeric(9, 0);
				oElement.DefaultVal = oOrderOccurrence.Quantity;
				oDynGui.Add(Language.Language.GetLang("LANG_QUANTITY"), Vulcan.__Usual.op_Implicit(oElement));

				oElement = new GUIElementComboBox(oProject.ArticleOwner, 5);
				oElement.DefaultVal = oOrderOccurrence.Owner;
				oDynGui.Add(Language.Language.GetLang("LANG_OWNER"), Vulcan.__Usual.op_Implicit(oElement));

				oDynFrm = new DynamicGUIDialog(this, 1, Language.Language.GetLang("LANG_EDIT"), Vulcan.__Usual.op_Implicit(oDynGui));
				oDynFrm.Show();
				if (oDynFrm.Result == 1) {
					aRes = oDynFrm.Values;
					if (ValidataData(aRes)) {

						oOrderOccurrence.Quantity = (int)aRes.__GetElement(0);
						oOrderOccurrence.Owner = (string)aRes.__GetElement(1);

						// If the save fails, only the quantity is restored to the value read
						// before the loop. The owner keeps the entered text, and the list row is
						// updated in both cases.
						if (!oOrderOccurrence.Save()) {
							oOrderOccurrence.Quantity = nOriginalQuantity;
						}
						_UpdateItem(oOrderOccurrence, new __Symbol("UPDATE"));
						lOk = false;

					}

				} else {
					lOk = false;
				}

			}

			return oOrderOccurrence;
		}


		/// <summary>
		/// Checks the first dialog value, the quantity. A negative value shows an error and returns
		/// false; zero and positive values pass.
		/// </summary>
		public virtual bool ValidataData(__Array aRes) {
			bool lSucsess;
			if (aRes.__GetElement(0) < 0) {
				global::Library.Functions.InformationBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
				lSucsess = false;
			} else {
				lSucsess = true;
			}

			return lSucsess;
		}

		#endregion
	}
}
