/*
 * Shows a project's purchase hierarchy as a tree and edits it from the tree. The constructor fills
 * the tree from an ordered list of level factories under a top PurchaseItem. AddOffer and
 * AddAgreement query the project's SQL connection for suitable suppliers and let the user pick
 * them in a SelectSupplierDialog. They then create, attach and save the new objects and hang
 * matching nodes under the tender's node. Tender groups are moved by drag and drop in three steps:
 * TreeViewItemDrag records the dragged item, MouseDrag moves the drag image and picks the cursor,
 * and MouseButtonUp confirms the drop and performs the move. DeleteLevel runs from the menu or
 * from a key press in OnKey.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Keeps the drag state (lDragFirst, oDragItem) that TreeViewItemDrag sets and that MouseDrag
	/// and MouseButtonUp then read, so the three handlers must run in that order for one drag.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class PurchaseTreeWindow : LevelItemTreeWindow
	{
		/// <summary>
		/// VO's Init (owner, project): the project's purchase tree under its PurchaseItem node - tender groups,
		/// tenders, offers, agreements, orders and addition orders, each factory's rows hung under the ones before.
		/// </summary>
		public PurchaseTreeWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The second argument is taken as the Project. It must be set before the top item is
			// built, because PurchaseItem receives it and the factories read from it.
			oProject = (Project)__Usual.ToObject(args[1]);
			ClearTreeView();
			// The value is read through the virtual property, so a subclass override picks the
			// levels before BuildTreeView runs. This assignment must come before BuildTreeView.
			aBuildFactories = BuildFactories;
			// The root node gets ID 0 and the project's name. All factory rows are built beneath
			// it.
			oTopLevelItem = new PurchaseItem(0, oProject.Name, oProject);
			BuildTreeView();
		}

		/// <summary>The factories Init builds the tree from, in order (TenderGroupTreeWindow's are the groups').</summary>
		protected virtual __Array BuildFactories
		{
			get
			{
				// Every read builds a fresh array with new factory instances, so callers never
				// share factory objects.
				return new __Array(new __Usual[] { __Usual.op_Implicit(new TenderGroupLevelItemFactory()), __Usual.op_Implicit(new TenderLevelItemFactory()),
					__Usual.op_Implicit(new OfferLevelItemFactory()), __Usual.op_Implicit(new AgreementLevelItemFactory()), __Usual.op_Implicit(new OrderLevelItemFactory()),
					__Usual.op_Implicit(new AdditionOrderLevelItemFactory()) });
			}
		}

		// Fields
		protected __Usual lDragFirst;
		
		/// <summary>
		/// Holds the LevelItem taken from the node where the last left-button drag began. It stays
		/// set after the drop, because no shown code clears it. lDragFirst is raised at drag start
		/// so that the first MouseDrag re-enters the drag image once.
		/// </summary>
		protected LevelItem oDragItem;
	
		/// <summary>
		/// Creates an agreement under a tender for one supplier's offer. On an Offer node, that
		/// offer and its tender are used directly. On a Tender node, the user picks a supplier that
		/// already has an offer, and the matching offer is searched among the tender's children. In
		/// every other case oOffer stays null and nothing is created.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddAgreement(params __Usual[] a)
		{
			Offer oOffer = null;
			Tender oTender = null;
			TreeViewItem oTVINew;
			LevelItem oCurrentLevelItem;
			Agreement oArgeement;
			// Reads the Value of the selected tree item, which holds the LevelItem that the node
			// was built from.
			oCurrentLevelItem = (LevelItem) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oCurrentLevelItem), "OFFER"))
			{
				oOffer = (Offer) oCurrentLevelItem;
				oTender = oOffer.Tender;
			}
			else
			{
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oCurrentLevelItem), "TENDER"))
				{
					oTender = (Tender) oCurrentLevelItem;
					oOffer = null;
					cSQLConnection oConnection = oProject.Connection;
					// Lists only suppliers with at least one offer row for this tender, sorted by
					// name. The single placeholder is bound to the tender's ID.
					string strQuery = "SELECT s.name, s.supplier_id" +
						    " FROM supplier s" +
						    " WHERE EXISTS" +
						    " (SELECT *" +
						    " FROM offer o" +
						    " WHERE o.supplier_id=s.supplier_id" +
						    " AND o.tender_id=?) ORDER BY s.name";
					SQLQuery oSQLQuery = new SQLQuery(oConnection, strQuery, new __Array(new __Usual[] { (__Usual) (oTender.ID) }));
					if (oSQLQuery.Success)
					{
						// With no such supplier there is no offer to base an agreement on, so the
						// user is told and oOffer stays null.
						if (oSQLQuery.RowCount == 0)
						{
							global::Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CREATE_OFFER_FIRST"), this);
						}
						else
						{
							SelectSupplierDialog oSelectSupplierDialog = new SelectSupplierDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
							oSelectSupplierDialog.FillListView(oSQLQuery);
							oSelectSupplierDialog.Show((__Usual) 3);
							if (oSelectSupplierDialog.Result == (__Usual) 1)
							{
								int iSupplierId = oSelectSupplierDialog.GetSelectedId();
								// A selected ID of 0 counts as empty, so no offer is searched.
								if (!VulcanRTFuncs.Functions.Empty((__Usual) (iSupplierId)))
								{
									__Array oOffers = oTender.Children;
									uint wC;
									uint wC_max = VulcanRTFuncs.Functions.ALen(oOffers);
									// The array is walked from 1 to its length, and element wC-1
									// is read. Only OFFER children are compared, and the first one
									// with the chosen SupplierID wins. For example, with children
									// [Offer supplier 5, Offer supplier 7] and supplier 7 picked,
									// the loop stops at wC = 2.
									for (wC = 1;wC <= wC_max;wC = checked(wC + 1))
									{
										if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oOffers.__GetElement(checked(unchecked((int) (wC)) - 1)), "OFFER"))
										{
											Offer oChildOffer = (Offer) __Usual.ToObject(oOffers.__GetElement(checked(unchecked((int) (wC)) - 1)));
											if (oChildOffer.SupplierID == iSupplierId)
											{
												oOffer = oChildOffer;
												break;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The agreement takes its supplier from the offer and its ID and name from the tender,
			// and its ID starts at 0. It is appended to the tender, not to the offer, before Save.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOffer)))
			{
				oArgeement = new Agreement((__Usual) (0), (__Usual) (oOffer.SupplierID), (__Usual) (oTender.ID), (__Usual) (""), (__Usual) (oTender.Name), __Usual.op_Implicit(oProject));
				oTender.AppendChild(oArgeement);
				oArgeement.Save();
				oTVINew = new TreeViewItem();
				// The node is keyed by the symbol of the agreement's StrId, and the parent node is
				// found by the tender's StrId symbol. This way later lookups such as SelectItem
				// can find the node.
				oTVINew.NameSym = (__Usual) (VulcanRTFuncs.Functions.String2Symbol(oArgeement.StrId));
				oTVINew.Value = __Usual.op_Implicit(oArgeement);
				oTVINew.TextValue = (__Usual) (oArgeement.Label);
				oTVINew.ImageIndex = (__Usual) (oArgeement.TreeImageIndex);
				oTreeView.AddItem((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTender.StrId)), __Usual.op_Implicit(oTVINew));
				oTreeView.Expand((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTender.StrId)));
				oTreeView.SelectItem((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oArgeement.StrId)));
			}
		}
	
		/// <summary>
		/// AddLevel and AddLevel2 through AddLevel4 each pass a fixed number (1 to 4) to the
		/// inherited Add.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void AddLevel(params __Usual[] a)
		{
			this.Add(1);
		}
	
		/// <summary>
		/// Creates one offer for each supplier checked in the dialog under the selected tender. The
		/// selected node's Value is cast to Tender, and the method returns when it is empty.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddOffer(params __Usual[] a)
		{
			Tender oTender;
			TreeViewItem oOfferTVI;
			Offer oOffer;
			int iSupplierId;
			__Array oSupplierIds;
			__Array oSupplierNames;
			uint wC;
			oTender = (Tender) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTender)))
			{
				return;
			}
			cSQLConnection oConnection = oProject.Connection;
			// Lists every supplier without an offer for this tender. The left join adds the sendt
			// column from tender_sendt_to when a row exists, and the list is sorted by that
			// column, then by name. Both placeholders are bound to the same tender ID.
			string strQuery = "SELECT t.sendt, s.name, s.supplier_id" +
				    " FROM supplier s" +
				    " LEFT JOIN tender_sendt_to t " + 
				    " ON (s.supplier_id=t.supplier_id" +
				    " AND t.tender_id=?)" +
				    " WHERE NOT EXISTS" +
				    " (SELECT *" +
				    " FROM offer o" +
				    " WHERE o.supplier_id=s.supplier_id " +
				    " AND o.tender_id=? ) ORDER BY t.sendt, name";
			SQLQuery oSQLQuery = new SQLQuery(oConnection, strQuery, new __Array(new __Usual[] { (__Usual) (oTender.ID), (__Usual) (oTender.ID) }));
			if (oSQLQuery.Success)
			{
				SelectSupplierDialog oSelectSupplierSendtTenderDialog = new SelectSupplierDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
				// With check boxes on, several suppliers can be chosen at once.
				oSelectSupplierSendtTenderDialog.CheckBoxes = true;
				oSelectSupplierSendtTenderDialog.FillListView(oSQLQuery);
				oSelectSupplierSendtTenderDialog.Show((__Usual) 3);
				if (oSelectSupplierSendtTenderDialog.Result == (__Usual) 1)
				{
					// The IDs and names are read as two arrays from the same selection. The loop
					// pairs them by index, so element wC of each must belong to the same supplier.
					oSupplierIds = oSelectSupplierSendtTenderDialog.GetSelectedValues(new __Symbol("SUPPLIER_ID"));
					oSupplierNames = oSelectSupplierSendtTenderDialog.GetSelectedValues(new __Symbol("NAME"));
					uint wC_max = VulcanRTFuncs.Functions.ALen(oSupplierIds);
					for (wC = 1;wC <= wC_max;wC = checked(wC + 1))
					{
						// The ID comes back as a string and is converted with Val. For example,
						// "42" gives 42, and text that is not a number gives 0, which the next
						// test skips.
						iSupplierId = (int) (VulcanRTFuncs.Functions.Val((string) (oSupplierIds.__GetElement(checked(unchecked((int) (wC)) - 1)))));
						if (!VulcanRTFuncs.Functions.Empty((__Usual) (iSupplierId)))
						{
							// Each offer is appended to the tender and saved before its node is
							// added. The tender node is then expanded and the new node scrolled
							// into view.
							oOffer = new Offer((__Usual) (iSupplierId), (__Usual) (oTender.ID), oSupplierNames.__GetElement(checked(unchecked((int) (wC)) - 1)), __Usual.op_Implicit(oProject), (__Usual) (true));
							oTender.AppendChild(oOffer);
							oOffer.Save();
							oOfferTVI = new TreeViewItem();
							oOfferTVI.NameSym = (__Usual) (VulcanRTFuncs.Functions.String2Symbol(oOffer.StrId));
							oOfferTVI.Value = __Usual.op_Implicit(oOffer);
							oOfferTVI.TextValue = (__Usual) (oOffer.Label);
							oOfferTVI.ImageIndex = (__Usual) (oOffer.TreeImageIndex);
							oTreeView.AddItem((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTender.StrId)), __Usual.op_Implicit(oOfferTVI));
							oTreeView.Expand((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTender.StrId)));
							oTreeView.EnsureVisible((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oOffer.StrId)));
						}
					}
				}
			}
			// The query is closed whether or not it succeeded or the dialog was confirmed.
			oSQLQuery.Close();
		}
	
		/// <summary>
		/// Finishes a drag. The base handler runs first and its result is returned unchanged. The
		/// drag image is ended, and the node under the mouse becomes the drop target.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oMouseEvent" })]
        public override __Usual MouseButtonUp(params __Usual[] a)
        {
            __Usual oMouseEvent = default(__Usual);
            if (a != null && a.Length > 0)
                oMouseEvent = a[0];
			
            __Usual RetVal = base.MouseButtonUp(oMouseEvent);
            if (oDragImageList != null)
            {
                oDragImageList.EndDrag();
            }	
            Point oPoint = new Point(
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "X"),
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "Y"));
			
            TreeViewItem oTVINew = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(__Usual.op_Implicit(oPoint)));
            // Clears the drop highlight that MouseDrag placed on the hovered node.
            TreeView.SelectItem(__Usual._NIL, (__Usual)VulcanRTFuncs.Functions.String2Symbol("DROPHIGHLIGHT"), (__Usual)false);

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTVINew)))
            {
                LevelItem oCurrentLevelItem = (LevelItem)__Usual.ToObject(oTVINew.Value);

                // Only a tender group dropped onto a tender group is handled; any other pair falls
                // through to the return.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oCurrentLevelItem), "TENDERGROUP")
                    && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDragItem), "TENDERGROUP"))
                {
                    TenderGroup oTenderGroup = (TenderGroup)oCurrentLevelItem;
                    TenderGroup oSubTenderGroup = (TenderGroup)oDragItem;
			
                    // The move is offered only for a source of Type 2 dropped on a target of Type
                    // 3. Unlike MouseDrag, this branch does not check whether the source already
                    // sits under the target.
                    if (oTenderGroup.Type == 3 && oSubTenderGroup.Type == 2)
                    {
                        // Nachfragen
                        if (global::Library.Functions.YesNoBox(
                            Language.GetLang("LANG_MOVE"),
                            Language.GetLang("LANG_CONFIRM_MOVE") + "\r\n" + oDragItem.Name + "\r\n" + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_TO")) + "\r\n" + oTenderGroup.Name, this))
                        {
                            // The tree node is moved only when MoveTo on the model reports
                            // success. The node is found again through the source's StrId symbol
                            // and placed under the target's NameSym.
                            if (oTenderGroup.MoveTo(oDragItem))
                            {
                                TreeViewItem oSubTVINew = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAttributes(
                                    (__Usual)VulcanRTFuncs.Functions.String2Symbol(oSubTenderGroup.StrId)));
                                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSubTVINew)))
                                {
                                    global::Library.Functions.TreeView_MoveItem(oTreeView, (__Symbol)oTVINew.NameSym, oSubTVINew);
                                }
                            }
                        }
                    }
                    // This cleanup runs for every group-on-group drop, moved or not. It clears
                    // highlight and selection, then refreshes the target node from its StrId.
                    TreeView.SelectItem(__Usual._NIL, (__Usual)VulcanRTFuncs.Functions.String2Symbol("DROPHIGHLIGHT"), (__Usual)false); 
                    TreeView.SelectItem(__Usual._NIL , __Usual._NIL, (__Usual)false);
                    UpdateTreeViewItem((TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes((__Usual)VulcanRTFuncs.Functions.String2Symbol(oTenderGroup.StrId))));
                }
            }
			
            return RetVal;		
        }
	
		/// <summary>
		/// Forwards 2 to the inherited Add.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddLevel2(params __Usual[] a)
		{
			this.Add(2);
		}
	
		/// <summary>
		/// Forwards 3 to the inherited Add.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddLevel3(params __Usual[] a)
		{
			this.Add(3);
		}
	
		/// <summary>
		/// Forwards 4 to the inherited Add.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void AddLevel4(params __Usual[] a)
		{
			this.Add(4);
		}
	
		/// <summary>
		/// Deletes the selected level and its tree node after a warning prompt. This path is also
		/// reached from OnKey.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override void DeleteLevel(params __Usual[] a)
		{
			TreeViewItem oCurrentTVI;
			TreeViewItem oParentTVI;
			LevelItem oCurrentLevelItem;
			// A TenderRights value above 1 returns silently, with no message; values 0 and 1 go
			// on.
			if ((int)oProject.User.TenderRights > 1)
			{
				return;
			}
			// Ohne recht

			oCurrentTVI = (TreeViewItem) __Usual.ToObject(oTreeView.GetSelectedItem());
			// Placeholder nodes without a Value, such as the subgroups node from PreAdd, cannot be
			// deleted.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oCurrentTVI)) || VulcanRTFuncs.Functions.Empty(oCurrentTVI.Value))
			{
				return;
			}
			oCurrentLevelItem = (LevelItem) __Usual.ToObject(oCurrentTVI.Value);
			// The parent is fetched before deletion so that it can be scrolled into view once the
			// node is gone.
			oParentTVI = (TreeViewItem) __Usual.ToObject(oTreeView.GetParentItem(oCurrentTVI.NameSym));
			if (global::Library.Functions.YesNoWarningBox(Language.GetLang("LANG_DELETE") + " " + VulcanRTFuncs.Functions.Lower(oCurrentLevelItem.TypeText), (string) ((__Usual) (Language.GetLang("LANG_CONFIRM_DELETE2") + " " + VulcanRTFuncs.Functions.Lower(oCurrentLevelItem.TypeText) + ":" + "\r\n") + oCurrentTVI.TextValue + (__Usual) "\r\n" + (__Usual) "\r\n" + (__Usual) Language.GetLang("LANG_ARTICLES_WILL_BE_LOST")), this))
			{
				// The tree node is removed only when Remove on the model succeeds, so a failed
				// delete leaves the tree unchanged.
				if (oCurrentLevelItem.Remove())
				{
					oTreeView.DeleteItem(oCurrentTVI.NameSym);
					oTreeView.EnsureVisible(__Usual.op_Implicit(oParentTVI));
				}
			}
		}
	
		/// <summary>
		/// Runs on each mouse move during a drag. It moves the drag image, highlights the node
		/// under the mouse as drop target and sets the cursor, and every path ends in the base
		/// handler.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oMouseEvent" })]
		public override unsafe __Usual MouseDrag(params __Usual[] a)
		{
			__Usual oMouseEvent = default(__Usual);
			if (a != null && a.Length > 0)
				oMouseEvent = a[0];
		
			Point oPoint;
			TreeViewItem oTVITarget;
			__Symbol symClassName;
			TenderGroup oTenderGroupTarget, oTenderGroupSource;
			oDragImageList = (ImageList)(__Usual.ToObject(oTreeView.DragImageList));
			if (oDragImageList != null)
			{
				// On the first move after TreeViewItemDrag, the image is left and re-entered once
				// at the mouse position, and the flag is cleared.
				if (__Usual.op_Implicit(lDragFirst))
				{
					oDragImageList.DragLeave();
					oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit(this));
					lDragFirst = (__Usual)false;
				}
				oDragImageList.DragMove(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit(this));
			}
            oPoint = new Point(
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "X"),
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position")), "Y"));
			
            oTVITarget = (TreeViewItem)__Usual.ToObject(TreeView.GetItemAtPosition(__Usual.op_Implicit(oPoint)));
			
            // Nodes without a Value, such as the subgroups node, are not highlighted and get the
            // same cursor as a rejected drop.
            if (oTVITarget != null && oTVITarget.Value != __Usual.op_Implicit((object)null))
            {
                // DragLeave before the highlight change and DragEnter after it wrap the tree
                // update.
                if (oDragImageList != null)
                    oDragImageList.DragLeave();
                TreeView.EnsureVisible(oTVITarget.NameSym);
                TreeView.SelectItem(oTVITarget.NameSym, (__Usual)VulcanRTFuncs.Functions.String2Symbol("DROPHIGHLIGHT"));
                if (oDragImageList != null)
                    oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oMouseEvent), "Position"), __Usual.op_Implicit(this));
            }
            else
            {
                VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor((void*) 0, __Psz.op_Implicit((void*) 32648)));
				
                return base.MouseDrag(oMouseEvent);
            }
			
            // The exact class name is compared as well as IsInstanceOfUsual, so a subclass of
            // TenderGroup under the mouse is rejected as a target.
            symClassName = (__Symbol)VulcanRTFuncs.Functions.ClassName(__Usual.ToObject(oTVITarget.Value));
			
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTVITarget.Value, "TENDERGROUP")
                && symClassName == VulcanRTFuncs.Functions.String2Symbol("TENDERGROUP")
                && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oDragItem), "TENDERGROUP"))
            {
                oTenderGroupTarget = (TenderGroup)__Usual.ToObject(oTVITarget.Value);
                oTenderGroupSource = (TenderGroup)oDragItem;
                // The accepting cursor is set only for a Type 2 source over a Type 3 target that
                // is not already its parent. Every other case gets the same cursor as an empty
                // spot.
                if (oTenderGroupTarget.Type == 3 && oTenderGroupSource.Type == 2)
                {
                    if ((object)oTenderGroupSource.Parent != (object)oTenderGroupTarget)
                    {
                        VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor((void*) 0, __Psz.op_Implicit((void*) 32512)));
                        return base.MouseDrag(oMouseEvent);
                    }
                }
            }
            VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor((void*) 0, __Psz.op_Implicit((void*) 32648)));
			
            return base.MouseDrag(oMouseEvent);
			
        }
	
		/// <summary>
		/// The base handler runs first. Key code 46 then calls DeleteLevel, which does its own
		/// rights check and confirmation. The result is always NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
        public override __Usual OnKey(params __Usual[] a)
        {
            __Usual oCon = default(__Usual);
            __Usual wKeyCode = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oCon = a[0];
                if (a.Length > 1)
                {
                    wKeyCode = a[1];
                }
            }
            base.OnKey(oCon, wKeyCode);
			
            if (wKeyCode == (__Usual) 46u)
            {
                DeleteLevel();
            }
            return __Usual._NIL;
        }

		/// <summary>
		/// Chooses the parent node symbol for a new item. A tender group of Type 4 goes under a
		/// shared subgroups node, whose symbol is the parent's StrId plus "S"; for a parent StrId
		/// "X", that is XS.
		/// </summary>
		public override __Symbol PreAdd(TreeViewItem oTVI, LevelItem oLevelItem)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "TENDERGROUP"))
			{
				TenderGroup oTenderGroup = (TenderGroup) oLevelItem;
				if (oTenderGroup.Type == 4)
				{
					// The subgroups node is created only once per parent, by the first Type 4
					// child. Later siblings find it through GetItemAttributes and reuse it.
					if (VulcanRTFuncs.Functions.Empty(oTreeView.GetItemAttributes((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTenderGroup.ParentStrId + "S")))))
					{
						// Weil im TreeView nur Subgroup wenn wirklich auch welche vorhanden sind
						// eingetragen wird.
						// Bei diesem Level aber ggf. Offer/Artikel haengen.
						TreeViewItem oTVINew = new TreeViewItem();
						// The node has no Value, which is why DeleteLevel, MouseDrag and
						// MouseButtonUp treat it as empty.
						oTVINew.NameSym = (__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTenderGroup.ParentStrId + "S"));
						oTVINew.TextValue = (__Usual) (Language.GetLang("LANG_SUBGROUPS"));
						oTVINew.ImageIndex = (__Usual) 9;
						oTreeView.AddItem((__Usual) (VulcanRTFuncs.Functions.String2Symbol(oTenderGroup.ParentStrId)), __Usual.op_Implicit(oTVINew));
					}
					return VulcanRTFuncs.Functions.String2Symbol(oLevelItem.ParentStrId + "S");
				}
			}
			return base.PreAdd(oTVI, oLevelItem);
		}
	
		/// <summary>
		/// Opens the purchase log for the selected item.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowLog(params __Usual[] a)
		{
			LevelItem oCurrentLevelItem = (LevelItem) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oCurrentLevelItem)))
			{
				return;
			}
			// IsInstanceOf also accepts subclasses of the six listed types. Any other item only
			// writes a debug line.
			if (!(VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "TENDERGROUP")
		    || VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "TENDER") 
		    || VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "OFFER") 
		    || VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "AGREEMENT") 
		    || VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "ORDER") 
		    || VulcanRTFuncs.Functions.IsInstanceOf(oCurrentLevelItem, "ADDITIONORDER")))
			{
				global::Library.Functions.DebugOutput((__Usual) "ERROR: got not an log item! Unable to show log", (__Usual) VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(oCurrentLevelItem)));
				return;
			}
	
			// Log anzeigen
			new LogViewWindowItemStarter().Start(oProject, "ENUM_LOG_VIEW_TYPE_PURCHASE", oCurrentLevelItem);
			
			
			return ;
		}
	
		/// <summary>
		/// Starts a drag. An empty event returns NIL without calling the base handler. Otherwise
		/// the base runs, and its result is returned.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual TreeViewItemDrag(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0)
                oEvent = a[0];
		
            if (VulcanRTFuncs.Functions.Empty(oEvent))
            {
                return __Usual._NIL;
            }
			
			
            TreeViewDragEvent oDragEvent;
            __Usual RetVal = base.TreeViewItemDrag(oEvent);
            oDragEvent = (TreeViewDragEvent)(__Usual.ToObject(oEvent));
            // Only left-button drags over a node record state. They set lDragFirst for MouseDrag
            // and keep the node's LevelItem as oDragItem for the drop.
            if (oDragEvent.IsLeftButton && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDragEvent.TreeViewItem)))
            {
                lDragFirst = (__Usual)true;
                oDragItem = (LevelItem)(__Usual.ToObject(oDragEvent.TreeViewItem.Value));
                VulcanVOWin32APILibrary.Functions.ShowCursor(true);
            }
            return RetVal;
        }
	}
}
