using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo;
using Torvoza.Galtenix.Classes;

#pragma warning disable RCS1138

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomMeasurementList : Vo.ProjectLibrary.DBRecordListWindow
{
	private const uint WM_SETTEXT = 0x000C;

	protected bool lClosing;

	#region Methods 

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
	public override __Usual Close(params __Usual[] oE)
	{
		__Usual RETVAL = default(__Usual);
		__Usual oE_New = default(__Usual);
		if ((Object)(oE) != null && ((Array)oE).Length>0)
		{
			oE_New = oE[0];
		}

		lClosing = true;
		RETVAL = (__Usual)(base.Close(oE_New));
		return RETVAL;
	}

	/// <summary>
	/// Deleting rows is switched off here; measurements can only be edited in place.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override void Delete(params __Usual[] Args)
	{
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oME" })]
	public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] oME)
	{
		__Usual RETVAL = default(__Usual);
		__Usual oME_New = default(__Usual);
		if ((Object)(oME) != null && ((Array)oME).Length>0)
		{
			oME_New = oME[0];
		}

		Roommeasurement oRoomMeasurement;


		oRoomMeasurement = (Roommeasurement)(this.GetSelectedDBRecord());

		// Only an existing, editable measurement starts inline editing, so a double click on a
		// locked row does nothing.
		if ((!Functions.Empty(__Usual.op_Implicit(oRoomMeasurement)))&&(oRoomMeasurement.Editable))
		{
			oListView.EditItemLabel(this.GetSelectedItem().ItemIndex);
		}
		RETVAL = __Usual._NIL;
		return RETVAL;
	}


	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oListViewEditEvent" })]
	public override unsafe __Usual ListViewItemEdit(params __Usual[] oListViewEditEvent)
	{
		__Usual RETVAL = default(__Usual);
		__Usual oListViewEditEvent_New = default(__Usual);
		if ((Object)(oListViewEditEvent) != null && ((Array)oListViewEditEvent).Length>0)
		{
			oListViewEditEvent_New = oListViewEditEvent[0];
		}

		// Edit events that arrive after Close has begun return at once without touching the record
		// or the owner.
		if (lClosing)
		{
			RETVAL = __Usual._NIL;
			return RETVAL;
		}

		ListViewEditEvent oEv;
		ListViewItem oItem;
		Roommeasurement oRoomMeasurement;

		oEv = (ListViewEditEvent) __Usual.ToObject(oListViewEditEvent_New);
		oItem = (ListViewItem) __Usual.ToObject(oEv.ListViewItem);
		oRoomMeasurement = (Roommeasurement)__Usual.ToObject(oItem.GetValue(unchecked((__Symbol)"NAME")));

		// At the start of an edit the label text is replaced by the raw stored value, so the user
		// edits the number rather than the formatted display text.
		if (oEv.EditBeginning)
		{
			void* ptrWindow = oListView.Handle();
			void* ptrEdit   = VulcanVOWin32APILibrary.Functions.ListView_GetEditControl(ptrWindow);

			// The string buffer handed to WM_SETTEXT is freed right after SendMessage returns,
			// since the control has copied the text by then.
			__Psz old_value = Functions.StringAlloc(Functions.AsString(oRoomMeasurement.Value));
			VulcanVOWin32APILibrary.Functions.SendMessage(ptrEdit, WM_SETTEXT, (uint)0, (int)old_value);
			Functions.MemFree((void*)old_value);
		}
		else
		{
			__VOFloat vTmp = (__VOFloat) Functions.Val(oEv.EditText);

			// Val yields 0 for text it cannot parse, so a zero is accepted only when the user
			// typed exactly "0"; other input that gives 0 leaves the value unchanged.
			if ((vTmp != 0 || oEv.EditText == "0") && oRoomMeasurement.Editable)
			{
				oRoomMeasurement.Value = vTmp;
				Functions.IVarPut(__Usual.ToObject(this.Owner), "HASCHANGED", true);
			}
			// The row is redrawn even when the input was rejected, so the list goes back to
			// showing the stored value.
			this._UpdateItem(oRoomMeasurement, unchecked((__Symbol)"UPDATE"));
		}

		RETVAL = __Usual._NIL;
		return RETVAL;
	}

	#endregion
}
