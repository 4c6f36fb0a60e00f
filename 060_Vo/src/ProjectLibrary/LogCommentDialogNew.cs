/*
 * Dialog for editing the comment and changelist of log records. The LogRecords setter keeps only
 * editable records and fills or disables the inputs depending on how many remain. Typing in the
 * comment box or choosing a changelist marks the dialog as changed and enables the Save button.
 * Save writes the comment and changelist to every kept record, saves each one and refreshes it in
 * oLogWindow. Closing the dialog saves any pending change first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan.VO;

namespace ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogCommentDialogNew : DialogWindow
	{
		protected MultiLineEdit oCommentMLE;

		protected ComboBox oChangeListCB;

		protected FixedText oChangeListDesc;

		protected PushButton oSavePB;

		protected __Array aLogRecords;

		protected DBRecordListWindowCommon oLogWindow;

		/// <summary>
		/// Dirty flag. It is set by comment edits and changelist selections, and cleared when
		/// records are assigned and after Save. QuerySave saves only while it is true.
		/// </summary>
		protected bool lHasChanged = false;

		public virtual void EnableChangeList(bool lEnable)
		{
			if (lEnable)
			{
				oChangeListDesc.Show();
				oChangeListCB.Show();
			}
			else
			{
				oChangeListDesc.Hide();
				oChangeListCB.Hide();
			}
		}

		public virtual Changelist Changelist
		{
			get
			{
				Changelist result;
				result = (Changelist) (__Usual.ToObject(oChangeListCB.Value));
				return result;
			}
			set
			{
				oChangeListCB.Value = __Usual.op_Implicit(value);
			}
		}

		public virtual string Comment
		{
			get
			{
				string result;
				result = (string) oCommentMLE.CurrentText;
				return result;
			}
			set
			{
				oCommentMLE.CurrentText = value;
			}
		}

		[ClipperCallingConvention(new[]{"oControlEvent"})]
		public override __Usual EditChange(params __Usual[] a)
		{
			__Usual result;
			__Usual oControlEvent = default(__Usual);
			if (! (a == null) && a.Length >= 1)
				oControlEvent = a[0];
			// Only edits in the comment box count as changes. EditChange from any other control
			// leaves the flag and the Save button unchanged.
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") == __Usual.op_Implicit(oCommentMLE))
			{
				oSavePB.Enable();
				lHasChanged = true;
			}

			result = __Usual._NIL;
			return result;
		}

		public virtual __Array LogRecords
		{
			set
			{
				// Assigning records always starts from a clean state with the Save button
				// disabled.
				oSavePB.Disable();
				lHasChanged = false;
				LogRecordNew oRecord;
				var aTempLogRecords = new __Array(new __Usual[]
				{
					
				});
				// Only records whose Editable is true are kept. For example, three records of
				// which one is editable leave a single record and take the one-record branch
				// below.
				for (uint i = 1, upper = VulcanRTFuncs.Functions.ALen(value); i <= upper; i++)
				{
					oRecord = (LogRecordNew) (__Usual.ToObject(value.__GetElement((int)i - 1)));
					if (oRecord.Editable)
						VulcanRTFuncs.Functions.AAdd(aTempLogRecords, __Usual.op_Implicit(oRecord));
				}

				aLogRecords = aTempLogRecords;
				if (VulcanRTFuncs.Functions.ALen(aLogRecords) == 1u)
				{
					oSavePB.Caption = Language.GetLang("LANG_SAVE");
					oChangeListCB.Enable();
					oRecord = (LogRecordNew) (__Usual.ToObject(aLogRecords.__GetElement(0)));
					oCommentMLE.Enable();
					oCommentMLE.CurrentText = __Usual.op_Implicit(oRecord.Comment);
					oChangeListCB.TextValue = __Usual.op_Implicit(oRecord.ChangelistName);
				}
				else if (VulcanRTFuncs.Functions.ALen(aLogRecords) > 1u)
				{
					oChangeListCB.Enable();
					oCommentMLE.Enable();
					oSavePB.Caption = Language.GetLang("LANG_SAVE_ALL");
				}
				else
				{
					// With no editable records, both inputs are disabled and cleared.
					oChangeListCB.Disable();
					oCommentMLE.Disable();
					oCommentMLE.CurrentText = __Usual.op_Implicit("");
					oChangeListCB.TextValue = "";
				}
			}
		}

		[ClipperCallingConvention(new[]{"oControlEvent"})]
		public override __Usual ListBoxSelect(params __Usual[] a)
		{
			__Usual result;
			__Usual oControlEvent = default(__Usual);
			if (! (a == null) && a.Length >= 1)
				oControlEvent = a[0];
			// The base handler runs first. After that, only a selection in the changelist combo
			// marks the dialog as changed.
			base.ListBoxSelect(oControlEvent);
			if (__Usual.op_Implicit(oChangeListCB) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
			{
				oSavePB.Enable();
				lHasChanged = true;
			}

			result = __Usual._NIL;
			return result;
		}

		[ClipperCallingConvention(new[]{"oE"})]
		public override __Usual QueryClose(params __Usual[] a)
		{
			__Usual result;
			__Usual oE = default(__Usual);
			if (! (a == null) && a.Length >= 1)
				oE = a[0];
			// QuerySave runs, and saves pending edits, even when the base refuses to close.
			// Because QuerySave returns true, the result always equals the base answer.
			bool lResult = (bool) base.QueryClose(oE);
			bool lSaveQuery = this.QuerySave();
			result = (__Usual) ((!lResult) ? false : lSaveQuery);
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool QuerySave(params __Usual[] a)
		{
			if (lHasChanged)
				Save();
			bool result = true;
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual __Usual Save(params __Usual[] a)
		{
			__Usual result;
			string sComment = "";
			sComment = (string) oCommentMLE.CurrentText;
			for (uint i = 1u, upperBound = VulcanRTFuncs.Functions.ALen(aLogRecords); i <= upperBound; i++)
			{
				LogRecordNew oRecord = (LogRecordNew) (__Usual.ToObject(aLogRecords.__GetElement((int)i - 1)));
				oRecord.Comment = sComment;
				// Only a real Changelist object is stored. Any other combo value clears the
				// record's changelist to null.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oChangeListCB.Value, "CHANGELIST"))
					oRecord.ChangeList = (Changelist) (__Usual.ToObject(oChangeListCB.Value));
				else
					oRecord.ChangeList = null;
				oRecord.Save();
				// Each saved record is passed to oLogWindow, which must be set before Save runs.
				oLogWindow._UpdateItem(oRecord, new __Symbol("UPDATE"));
			}

			oSavePB.Disable();
			lHasChanged = false;
			result = __Usual._NIL;
			return result;
		}
	}
}
