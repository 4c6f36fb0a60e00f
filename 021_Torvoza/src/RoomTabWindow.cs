/*
 * Edits rooms in a tab window that holds two tab controls and shows only one at a time: a
 * single-room control with detail and equipment pages, and a multi-room control with one detail
 * page. oTabControl always points at the visible control, and lSingleView records which one that
 * is; SetView swaps them and asks QueryClose first. Load and LoadMultiple switch the view, fill
 * the detail page and set the heading, or disable everything when there is nothing to show. Save
 * wraps the base save in change-list logging chosen through the split save button. A zone change
 * rebuilds both detail pages and reloads the current selection, and Destroy removes that
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Vo;
using Torvoza.Galtenix.Classes;

#pragma warning disable RCS1138

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomTabWindow : Vo.ProjectLibrary.DbItemTabWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oListWindow, lShowIfcData), as RoomItemListWindow._SwitchRoomCoreTab makes it: the
	/// heading and the save button (Load, LoadMultiple, the Button* saves) over two tab controls, one room's (the room
	/// core detail and its equipment) and several rooms' (the room core detail for many); the list it tells of saves
	/// (Notify, QueryClose, Save), and the zone handler that rebuilds the detail pages (ZonesChanged, removed in Destroy).
	/// </summary>
	public RoomTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		this.oProject = (Project)__Usual.ToObject(args[1]);
		this.oListWindow = __Usual.ToObject(args[2]) as RoomItemListWindow;
		// Editing is allowed when the user's room permission level is at or below the secretary
		// level; the same flag enables the save controller and governs SetReadOnly(false) later.
		this.lUserCanEdit = this.oProject.User.RoomRights <= Domain.PermissionLevel.SecretaryPermission;
		this.oHeading = new FixedText(this, -1, new Point(10, 10), new Dimension(380, 24), "");
		this.oSaveButtonController = new SaveChangeListSplitButtonController(__Usual.op_Implicit(this.oProject), "LastSaveUsingChangeListRoomCore",
			this.oProject.AppData.GetPreferenceValueAsLogic("force-log-to-change-list-room-core"), this.lUserCanEdit, this.lUserCanEdit);
		this.oSaveButtonController.Draw(this, new Point(490, 10), new Dimension(100, 20));
		this.oSaveButtonController.OwnerAlignment = 16512;
		this.oSingleTab = new Vo.Library.MyTabControl(this, -1, new Point(0, 40), new Dimension(600, 600));
		this.oSingleTab.AppendTab(unchecked((__Symbol) "DETAIL"), Languages.Language.GetLang("LANG_ROOMCORE"), new RoomCoreDialog(this, __Usual.op_Implicit(this.oProject), false, false), 0);
		this.oRoomEquipmentInRFPListWindow = new RoomEquipmentInRFPListWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject), (__Usual)false);
		this.oSingleTab.AppendTab(unchecked((__Symbol) "EQUIPMENT"), Languages.Language.GetLang("LANG_EQUIPMENT"), this.oRoomEquipmentInRFPListWindow, 0);
		this.oMultipleTab = new Vo.Library.MyTabControl(this, -1, new Point(0, 40), new Dimension(600, 600));
		this.oMultipleTab.AppendTab(unchecked((__Symbol) "DETAIL"), Languages.Language.GetLang("LANG_ROOMCORE"), new RoomCoreDialog(this, __Usual.op_Implicit(this.oProject), true, false), 0);
		// The multi-room control starts hidden, and the single-room control becomes the active
		// oTabControl, matching lSingleView = true.
		this.oMultipleTab.Hide();
		this.oTabControl = this.oSingleTab;
		this.lSingleView = true;
		this.ShowIfcData((bool)args[3]);
		// The delegate is kept in a field so that Destroy can detach exactly the instance attached
		// here.
		this.oZoneEventHandler = new PropertyChangedEventHandler(this.ZonesChanged);
		this.oProject.RoomPreferencesManager.GetZoneTopItem(true).PropertyChanged += this.oZoneEventHandler;
	}
	protected Vo.Library.MyTabControl oSingleTab,
						oMultipleTab;

	protected RoomItemListWindow oListWindow;
	protected RoomEquipmentInRFPListWindow oRoomEquipmentInRFPListWindow;

	protected bool lSingleView;

	protected SaveChangeListSplitButtonController oSaveButtonController;

	protected bool lUserCanEdit;

	private PropertyChangedEventHandler oZoneEventHandler;

	#region Methods 

	public virtual unsafe bool LoadMultiple(__Array aItems)
	{
		bool RETVAL = default(bool);
		{
			__Array aTabList = new __Array();
			
			uint nCounter = 1U;
			uint upperBound = Functions.ALen(aItems);
			// The loop counts from 1, VO style, so the element index is i - 1; marked rooms are
			// left out of the tab list.
			for (long i = (long)nCounter; i <= (long)upperBound; i += 1L)
			{
				Room oRoom = (Room) __Usual.ToObject(aItems.__GetElement((int) i - 1));

				if (oRoom.IsMarked == false)
				{
					Functions.AAdd(aTabList, __Usual.op_Implicit(oRoom));
				}
			}

			// With no unmarked rooms, the window is emptied and disabled in the same way Load does
			// for an empty item.
			if (Functions.ALen(aTabList) == 0U)
			{
				this.oTabControl.Disable();
				SetReadOnly(true);
				this.oHeading.TextValue = "";
				this.oSaveButtonController.Hide();
				RETVAL = (bool) (false);
				return (bool) (RETVAL);
			}
			// Re-enabling happens only on the way out of the disabled state; read-only is lifted
			// only for users who may edit.
			if (Library.Functions.Control_IsDisabled(this.oTabControl))
			{
				this.oSaveButtonController.Show();
				this.oTabControl.Enable();
				if (this.lUserCanEdit)
				{
					SetReadOnly(false);
				}
			}
			// Repainting is suspended until LockWindowUpdate(null) below, so the heading change
			// and the view switch appear at once.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
			// For three rooms the heading is the LANG_EDIT text, then "3", then the lower-cased
			// LANG_ROOMS text.
			this.oHeading.TextValue = Languages.Language.GetLang("LANG_EDIT") + " " + Functions.AsString(Functions.ALen(aTabList)) + " " + Functions.Lower(Languages.Language.GetLang("LANG_ROOMS"));
			// The multi-room detail page is loaded only if the switch to the multiple view
			// succeeded, because QueryClose can refuse it.
			if (this.SetView(true))
			{
				Functions.__InternalSend(this.oTabControl.GetTabPage(1), "LoadMultiple", aTabList);
				// The single-item reference is cleared, so QueryClose and Save no longer treat one
				// room as loaded.
				this.oItem = null;
			}
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
			RETVAL = (bool) (false);
		}
		return (bool) (RETVAL);
	}

	/// <summary>
	/// Switches to the single view on the DETAIL page and loads the new record with a forced
	/// reload, then puts focus in its default control.
	/// </summary>
	public virtual void NewItemAdded(DBItem oItem)
	{
		if (this.oTabControl.SelectedTab != unchecked((__Symbol) "DETAIL"))
		{
			this.oTabControl.SelectTab(unchecked((__Symbol) "DETAIL"));
		}
		this.SetView(false);
		if (Functions.IsInstanceOfUsual(this.oTabControl.SelectedTabPage, "DBITEMDETAILWINDOW"))
		{
			DBItemDetailWindow oDetail = (DBItemDetailWindow) __Usual.ToObject(this.oTabControl.SelectedTabPage);
			oDetail.Load((DBRecord) oItem, true);
			oDetail.SetFocusInDefaultControl();
		}
		else
		{
			Library.Functions.DebugOutput("ERROR: Tab window does not have a Detail pane of type DBItemDetailWindow!");
		}
	}

	private void ZonesChanged(object oSender, PropertyChangedEventArgs e)
	{
		// Only a change of LastChanged on the zone top item triggers a rebuild; all other property
		// notifications are ignored.
		if (oSender.GetType() != typeof(ZoneTopItem) || e.PropertyName != nameof(ZoneTopItem.LastChanged))
			return;

		var singleDetail = (RoomCoreDialog) __Usual.ToObject(this.oSingleTab.GetTabPage(unchecked((__Symbol)"DETAIL")));
		var multipleDetail = (RoomCoreDialog) __Usual.ToObject(this.oMultipleTab.GetTabPage(unchecked((__Symbol)"DETAIL")));

		// Both detail pages are asked to close before they are replaced by fresh dialogs.
		singleDetail.QueryClose();
		multipleDetail.QueryClose();

		__Symbol selectedTab;
		__Usual oSelection;
		
		// The selected tab and the loaded room or rooms are captured now, because the dialogs that
		// hold them are discarded below.
		if (this.lSingleView)
		{
			selectedTab = (__Symbol)this.oSingleTab.SelectedTab;
			oSelection = __Usual.op_Implicit(singleDetail.Item);
		}
		else
		{
			selectedTab = (__Symbol)this.oMultipleTab.SelectedTab;
			oSelection = multipleDetail.Items;
		}

		// The DETAIL page is recreated at position 1 in both controls, and the previously selected
		// tab is restored by name.
		this.oSingleTab.DeleteTab(unchecked((__Symbol) "DETAIL"));
		this.oSingleTab.InsertTab(1,
								unchecked((__Symbol) "DETAIL"),
								Languages.Language.GetLang("LANG_ROOMCORE"),
								new RoomCoreDialog(this, __Usual.op_Implicit(this.oProject), false, false),
								0);
		this.oSingleTab.SelectTab(selectedTab);

		this.oMultipleTab.DeleteTab(unchecked((__Symbol) "DETAIL"));
		this.oMultipleTab.InsertTab(1,
									unchecked((__Symbol) "DETAIL"),
									Languages.Language.GetLang("LANG_ROOMCORE"),
									new RoomCoreDialog(this, __Usual.op_Implicit(this.oProject), true, false),
									0);
		this.oMultipleTab.SelectTab(selectedTab);

		// restore previous setting
		if (this.lSingleView)
			this.oMultipleTab.Hide();
		else
			this.oSingleTab.Hide();

		// The captured selection is reloaded into the new pages: one room through Load in the
		// single view, or the room array through LoadMultiple in the multiple view.
		if (this.lSingleView)
		{
			if (oSelection != __Usual._NIL)
			{
				this.Load(__Usual.op_Implicit((DBItem)__Usual.ToObject(oSelection)), false);
			}
		}
		else
		{
			if (oSelection != __Usual._NIL)
			{
				this.LoadMultiple((__Array)oSelection);
			}
		}

	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ButtonSave(params __Usual[] Args)
	{
		// The chosen save kind is recorded with the controller before saving, and Save then reads
		// SaveUsingChangeList and SaveUsingLogNote from it.
		this.oSaveButtonController.SaveMethodCalled(unchecked((__Symbol) "BUTTONSAVE"));
		this.Save();
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ButtonSaveChangeList(params __Usual[] Args)
	{
		this.oSaveButtonController.SaveMethodCalled(unchecked((__Symbol) "BUTTONSAVECHANGELIST"));
		this.Save();
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ButtonSaveNote(params __Usual[] Args)
	{
		this.oSaveButtonController.SaveMethodCalled(unchecked((__Symbol) "BUTTONSAVENOTE"));
		this.Save();
	}

	public virtual bool IsSingleView => this.lSingleView;

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Usual Destroy(params __Usual[] Args)
	{
		// Removing the handler stops the project's zone item from holding and calling this window
		// after it is destroyed; nulling the field makes a second Destroy skip this step.
		if (oZoneEventHandler != null)
		{
			oProject.RoomPreferencesManager.GetZoneTopItem(true).PropertyChanged -= oZoneEventHandler;
			oZoneEventHandler = null;
		}
		return base.Destroy();
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
	public override unsafe bool Load(params __Usual[] Args)
	{
		__Usual oItem = default(__Usual), lForceReload = default(__Usual);
		if ((Object)(Args) != null && ((Array)Args).Length > 0)
		{
			oItem = Args[0];
			if (((Array)Args).Length > 1)
			{
				lForceReload = Args[1];
			}
		}

		bool RETVAL = default(bool);
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
		// For an empty item, DETAIL is selected before the view switch, so the disabled window
		// rests on that page.
		if (Functions.Empty(oItem))
		{
			this.oTabControl.SelectTab(unchecked((__Symbol) "DETAIL"));
		}
		// Load always targets the single-room view; SetView(false) may refuse if QueryClose does.
		this.SetView(false);
		RETVAL = (bool) (base.Load(oItem, lForceReload));
		if (Functions.Empty(oItem))
		{
			this.oTabControl.Disable();
			SetReadOnly(true);
			this.oHeading.TextValue = "";
			this.oSaveButtonController.Hide();
		}
		else if (Library.Functions.Control_IsDisabled(this.oTabControl))
		{
			this.oSaveButtonController.Show();
			this.oTabControl.Enable();
			if (this.lUserCanEdit)
			{
				SetReadOnly(false);
			}
			// The heading is the room function number, " - " and the name, for example "12 -
			// Office".
			this.oHeading.TextValue = Functions.IVarGet(__Usual.ToObject(oItem), "RoomFunctionNumber") + (__Usual)" - " + Functions.IVarGet(__Usual.ToObject(oItem), "NAME");
		}
		else
		{
			this.oHeading.TextValue = Functions.IVarGet(__Usual.ToObject(oItem), "RoomFunctionNumber") + (__Usual)" - " + Functions.IVarGet(__Usual.ToObject(oItem), "NAME");
		}
		VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

		return RETVAL;
	}

	
	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
	public override __Usual Notify(params __Usual[] Args)
	{
		__Usual sEvent = default(__Usual), oItem = default(__Usual);
		if ((Object)(Args) != null && ((Array)Args).Length > 0)
		{
			sEvent = Args[0];
			if (((Array)Args).Length > 1)
			{
				oItem = Args[1];
			}
		}

		__Usual RETVAL = default(__Usual);
		// Items of any event are added to the list only when the event is ADD; UPDATESELECTED is
		// handled only when a list window is attached and no object item is given.
		if (Functions.Empty(__Usual.op_Implicit(this.oListWindow)) == false && (Functions.Empty(oItem) == false && Functions.IsObject(oItem)))
		{
			if (sEvent == unchecked((__Symbol) "ADD"))
			{
				// Only ADD events reach the list from this branch, as a new row for the given
				// record.
				this.oListWindow._UpdateItem((DBRecord) __Usual.ToObject(oItem), unchecked((__Symbol) "ADD"));
			}
		}
		else if (sEvent == unchecked((__Symbol) "UPDATESELECTED") && Functions.Empty(this.oListWindow) == false)
		{
			this.oListWindow.UpdateSelectedItems();
		}
		RETVAL = __Usual._NIL;

		return RETVAL;
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual QueryClose(params __Usual[] Args)
	{
		__Usual oE = default(__Usual);
		if ((Object)(Args) != null && ((Array)Args).Length > 0)
		{
			oE = Args[0];
		}

		__Usual RETVAL;
		bool lDoNotClose = default(bool);
		int iTabs = default;
		int i;
		Window oWindow;
		if (Functions.Empty(this.oTabControl) == false)
		{
			iTabs = (int)this.oTabControl.TabCount;
			i = 1;
			// The pages are scanned from 1 to TabCount and the scan stops at the first page whose
			// HASCHANGED access is true; pages without that access are skipped.
			while (true)
			{
				if (i > iTabs)
				{
					break;
				}
				oWindow = (Window) __Usual.ToObject(this.oTabControl.GetTabPage(i));
				if ((Functions.Empty(oWindow) == false && (Functions.IsAccess(oWindow, "HASCHANGED") && (bool)Functions.IVarGet(oWindow, "HASCHANGED"))))
				{
					lDoNotClose = true;
					break;
				}
				checked
				{
					++i;
				}
			}
		}
		// The scan runs before the base call, so lDoNotClose reflects the pages' state before
		// base.QueryClose.
		if ((bool)base.QueryClose(oE) == false)
		{
			RETVAL = (__Usual) ((bool) (false));
			return RETVAL;
		}
		// A page with changes does not block closing here; it only refreshes the list row of the
		// loaded item, provided that item is in the list's Items.
		if (lDoNotClose)
		{
			if ((Functions.Empty(this.oItem) == false && Functions.Empty(__Usual.op_Implicit(this.oListWindow)) == false) && Functions.AScanExact(this.oListWindow.Items, __Usual.op_Implicit(this.oItem)) != 0U)
			{
				this.oListWindow._UpdateItem((DBRecord) this.oItem, unchecked((__Symbol) "UPDATE"));
			}
		}
		RETVAL = (__Usual) ((bool) (true));
		return RETVAL;
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] Args)
	{
		bool RETVAL = default(bool);
		bool lLoggingStarted = false;
		bool lUseChangeList = this.oSaveButtonController.SaveUsingChangeList;
		bool lUseLogNote = this.oSaveButtonController.SaveUsingLogNote;
		ChangeListManager oChangeList = null;
		// Logging starts before the base save; if it cannot begin, nothing is saved and false is
		// returned.
		if (lUseChangeList || lUseLogNote)
		{
			oChangeList = (ChangeListManager)this.oProject.ChangeListManager;
			if (!oChangeList.BeginLogToChangeList(lUseLogNote, this))
			{
				RETVAL = (bool) (false);
				return (bool) (RETVAL);
			}
			lLoggingStarted = true;
		}
		// A failed base save rolls back any logging it started and returns false.
		if (base.Save() == false)
		{
			if (lLoggingStarted)
			{
				oChangeList.RollbackLogToChangeList();
			}
			RETVAL = (bool) (false);
		}
		else if (lLoggingStarted)
		{
			// With logging, the result is whatever the commit returns; the selected list items are
			// refreshed only on the unlogged path.
			RETVAL = (bool) (oChangeList.CommitLogToChangeList());
		}
		else
		{
			if (Functions.Empty(this.oItem) == false)
			{
				this.oListWindow.UpdateSelectedItems();
			}
			RETVAL = (bool) (true);
		}

		return (bool)RETVAL;
	}

	// The model data flag handed to every page that takes it (RoomItemListWindow.ShowIfcData), as RoomViewTabWindow
	// hands it to its pages.
	public virtual void ShowIfcData(bool lShow)
	{
		for (int i = 1; i <= (int)this.oTabControl.TabCount; i++)
		{
			object oPage = __Usual.ToObject(this.oTabControl.GetTabPage(i));
			// Only pages with an assignable SHOWIFCDATA receive the flag, and only pages of the
			// current oTabControl are visited, which at construction is the single-room control.
			if (Functions.IsAssign(oPage, "SHOWIFCDATA"))
				Functions.IVarPut(oPage, "SHOWIFCDATA", (__Usual)lShow);
		}
	}

	// The article picked in the model, selected in the room's equipment page (RoomItemListWindow.ChangeSelectionToArticle).
	public virtual void ChangeSelectionToArticle(IfcRoot oIfcArticle)
	{
		if (this.oRoomEquipmentInRFPListWindow != null)
			this.oRoomEquipmentInRFPListWindow.ChangeSelectionToArticle(oIfcArticle);
	}

	public virtual __Symbol SelectedTab => unchecked((__Symbol)(this.oTabControl.SelectedTab));

	public virtual void SelectTab(__Symbol symName)
	{
		this.oTabControl.SelectTab(symName);
	}

	
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ShowDropDownButtonMenu(params __Usual[] Args)
	{
		this.oSaveButtonController.ShowDropDownButtonMenu();
	}

	public virtual bool SetView(bool lMultiple)
	{
		bool RETVAL = default(bool);
		// The flags are inverse: lSingleView true with lMultiple false means the requested view is
		// already shown, so the method returns true with no work done.
		if (this.lSingleView != lMultiple)
		{
			RETVAL = (bool) (true);
		}
		else if ((bool)this.QueryClose())
		{
			if (Functions.Empty(this.oTabControl) == false)
			{
				this.oTabControl.Hide();
			}
			if (!this.lSingleView)
			{
				this.oTabControl = this.oSingleTab;
			}
			else
			{
				this.oTabControl = this.oMultipleTab;
				// Entering the multiple view first loads the multi-room detail page with a null
				// array, clearing it before any new rooms arrive.
				Functions.__InternalSend(this.oTabControl.GetTabPage(1), "LoadMultiple", (__Array)null);
			}
			this.oTabControl.Show();
			this.lSingleView = !lMultiple;
			RETVAL = (bool) (true);
		}
		else
		{
			RETVAL = (bool) (false);
		}

		return (bool) RETVAL;
	}

	#endregion
}
