/*
 * Shows purchase occurrences for the order set through the Order property and lets the user move,
 * edit, delete and open them. ChangeRoomPlacement, Delete and Properties read the order's Locked
 * flag, so Order must be set first; a locked order only gets an information box. Properties
 * repeats an edit dialog for quantity and owner until the input validates or is cancelled.
 * GetOccurrenceObjectsFromItem supplies the occurrences of an offered article, and MenuInit
 * enables menu items by selection.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.Actipro
{
	using Language = Languages.Language;
	public class OrderOIRWin : PurchaseOccurrenceInRoomWindow
	{
		protected Order oOrder;

		[ClipperCallingConvention(new string[] { })]
		public virtual void ChangeRoomPlacement (params __Usual[] args)
		{
			if (oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.GetLang ("LANG_ORDER_IS_LOCKED"), Language.GetLang ("LANG_ORDER_IS_LOCKED_DESC"), this);
			}
			else
			{
				OrderOccurrence oSelectedItem;
				oSelectedItem = (OrderOccurrence)this.GetSelectedDBRecord();
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSelectedItem)))
				{
					RoomChooseDialog oSelectWindow = new RoomChooseDialog(oParent, oProject, false);
					oSelectWindow.Caption = Language.GetLang ("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
					// The normal cursor is shown while the room chooser is open and the wait
					// cursor while the choice is handled. The final call restores the normal
					// cursor once a record was selected.
					global::Library.Functions.ShowNormalCursor();
					oSelectWindow.Show(3);			
					global::Library.Functions.ShowWaitCursor();
					if (oSelectWindow.Result == __Usual.op_Implicit(VulcanVOGUIClasses.Globals.IDOK))
					{
						global::Torvoza.Galtenix.Classes.Room oRoom;
						oRoom = (global::Torvoza.Galtenix.Classes.Room)oSelectWindow.ChoosenItem;
						if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
						{
							// The confirmation text names the target room's function number. Only
							// on Yes is the occurrence's room id replaced, saved and the list
							// refreshed.
							if (global::Library.Functions.YesNoBox("", Language.GetLang ("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + oRoom.RoomFunctionNumber + "\r\n" + "\r\n" + Language.GetLang ("LANG_CONFIRM_CONTINUE"), this))
							{
								oSelectedItem.RoomId = oRoom.ID;
								oSelectedItem.Save();
								this.Refresh();
							}
						}
					}
					global::Library.Functions.ShowNormalCursor();
				}
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void DoOpenMenuCommand (params __Usual[] args)
		{
			this.DoOpen(null);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void PropertiesMenuCommand (params __Usual[] args)
		{
			this.Properties(null);
		}

		[ClipperCallingConvention(new string[] { })]
		public override void Delete (params __Usual[] args)
		{
			// Without exactly ReadWrite tender rights the delete does nothing and shows no
			// message.
			if (oProject.User.TenderRights == Domain.PermissionLevel.ReadWrite)
			{
				if (oOrder.Locked)
				{
					global::Library.Functions.InformationBox(Language.GetLang ("LANG_ORDER_IS_LOCKED"), Language.GetLang ("LANG_ORDER_IS_LOCKED_DESC"), this);
				}
				else
				{
					base.Delete();
				}
			}
		}

		public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			// Compares enum values, so any permission level ordered at or below ReadWrite opens
			// the properties dialog.
			if (oProject.User.TenderRights <= Domain.PermissionLevel.ReadWrite)
				this.Properties(oItem);
		}

		#region Public Properties

		public virtual Order Order
		{
			set { oOrder = value; }
		}

		#endregion
		

		public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
		{
			// Only offered articles have occurrences here. Anything else is written to console
			// output and gives an empty array, as does an empty order.
			if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
			{
				OfferedArticle oOfferedArticle;
				oOfferedArticle = (OfferedArticle)oItem;
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOrder)))
				{
					// An addition order reads its addition-order occurrences and any other order
					// its normal occurrences, both keyed by order id and agreement id.
					if (VulcanRTFuncs.Functions.IsInstanceOf(oOrder, "ADDITIONORDER"))
						return oOfferedArticle.AdditionOrderOccurrences(oOrder.ID, oOrder.AgreementId);
					else
						return oOfferedArticle.OrderOccurrences(oOrder.ID, oOrder.AgreementId);
				}
				else
					return new __Array();
			}
			else
			{
				VulcanRTFuncs.Functions.QOut("TenderGroupOIRWin:GetOccurrenceObjectsFromItem() item is not a tenderarticle");
				VulcanRTFuncs.Functions.QOut(__Usual.op_Implicit(oItem));
				return new __Array();
			}
		}
		
		[ClipperCallingConvention(new string[] {"oMenuInitEvent"})]
		public override __Usual MenuInit(params __Usual[] args)
		{
			__Usual oMenuInitEvent = default(__Usual);
			// The event argument is optional; without it no item is enabled or disabled.
			if (args!= null && args.Length >=1)
				oMenuInitEvent = args[0];
			
			if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
			{
				Vo.ProjectLibrary._Menu oMenu;
				oMenu = (_Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMenuInitEvent),"Menu"));
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oMenu)))
				{
					// Item 1076 is enabled only when the selected record is a purchase occurrence
					// with a non-empty list type. Other selections leave it as it was.
					if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(this.GetSelectedDBRecord()),"PURCHASEOCCURRENCE"))
					{
						PurchaseOccurrence oItem;
						oItem = (PurchaseOccurrence)this.GetSelectedDBRecord();
						if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem.ListType)))
							((Menu)oMenu).DisableItem(1076);
						else
							((Menu)oMenu).EnableItem(1076);
					}

					// Item 1151 needs at least one selected row and items 1202 and 1203 exactly
					// one. Selecting 2 rows enables 1151 and disables the other two.
					if (base.SelectedCount==0)
						((Menu)oMenu).DisableItem(1151);
					else
						((Menu)oMenu).EnableItem(1151);

					if (base.SelectedCount==1)
					{
						((Menu)oMenu).EnableItem(1202);
						((Menu)oMenu).EnableItem(1203);
					}
					else
					{
						((Menu)oMenu).DisableItem(1202);
						((Menu)oMenu).DisableItem(1203);
					}
				}
			}
			
			return __Usual._NIL;
		}

		public override DBRecord Properties(DBRecord oItem)
		{
			if (oOrder.Locked)
			{
				global::Library.Functions.InformationBox(Language.GetLang ("LANG_ORDER_IS_LOCKED"), Language.GetLang ("LANG_ORDER_IS_LOCKED_DESC"), this);
				return null;
			}
			OrderOccurrence oOrderOccurrence;
			// Edits the selected occurrence, not the oItem argument. With nothing selected it
			// returns null without showing a dialog.
			oOrderOccurrence = (OrderOccurrence)this.GetSelectedDBRecord();
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOrderOccurrence)))
				return null;
					
			DynamicGUIDialog oSelectWindow;
			bool bMore = true;

			__Array aRes;

			int nOldValue;
			nOldValue = oOrderOccurrence.Quantity;

			// Each pass rebuilds the dialog from the occurrence's values. Invalid input leaves
			// bMore true and shows the dialog again; cancel or a completed save ends the loop.
			while(bMore)
			{
				DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
				GUIElement oElement;
				oElement = new GUIElementNumeric(9, 0);
				oElement.DefaultVal = oOrderOccurrence.Quantity;
				oDrawer.Add(Language.GetLang ("LANG_QUANTITY"), __Usual.op_Implicit(oElement));

				oElement = new GUIElementComboBox (oProject.ArticleOwner, 5);
				oElement.DefaultVal = oOrderOccurrence.Owner;
				oDrawer.Add(Language.GetLang ("LANG_OWNER"), __Usual.op_Implicit(oElement));

				oSelectWindow = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, Language.GetLang ("LANG_EDIT"), __Usual.op_Implicit(oDrawer));
					
					oSelectWindow.Show();			

				if (oSelectWindow.Result== __Usual.op_Implicit(VulcanVOGUIClasses.Globals.IDOK))
				{
					aRes = oSelectWindow.Values;
					if (ValidataData(aRes))
					{
						oOrderOccurrence.Quantity = (int)aRes.__GetElement(0);
						oOrderOccurrence.Owner = (string)aRes.__GetElement(1);
						// When Save fails only the quantity is put back to its value from before
						// the loop. The list row is updated either way.
						if(!oOrderOccurrence.Save())
						{
							oOrderOccurrence.Quantity = nOldValue;
						}
						this._UpdateItem(oOrderOccurrence, new __Symbol("UPDATE"));				
					
						bMore = false;
					}
				}
				else
				{
					bMore = false;
				}
			}
			return oOrderOccurrence;
		}

		public virtual bool ValidataData(__Array aRes)
		{
			// Only a negative quantity is rejected, so -1 shows an error and returns false while 0
			// passes.
			if (aRes.__GetElement(0) < 0)
			{
				global::Library.Functions.InformationBox(Language.GetLang ("LANG_ERROR"), Language.GetLang ("LANG_ERROR_QUANTITY_MUST_BE_POSITIVE"), this);
				return false;
			}

			return true;
		}
		
	}
}
