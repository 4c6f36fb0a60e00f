/*
 * Edits the comment and change list of a set of log records in a dialog. Assigning LogRecords
 * keeps only the editable records and sets up the controls by how many remain. EditChange and
 * ListBoxSelect set lHasChanged and enable Save. Save writes the same comment and change list into
 * every kept record, saves each one and tells the log window to refresh its row. Closing the
 * dialog goes through QuerySave, which runs Save without asking whenever an edit is pending.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    using RT = global::VulcanRTFuncs.Functions;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogCommentDialogNew : DialogWindow
	{
		/// <summary>
		/// VO's Init(oLogWindow, oProject), as LogViewWindowItem makes its comment pane: the note of the selected log
		/// records, the change list they belong to (the project's; EnableChangeList shows or hides it) and Save, enabled
		/// once either is edited; the log window's rows are updated after a save.
		/// </summary>
		public LogCommentDialogNew(params Vulcan.__Usual[] args) : base(args)
		{
			// args[0] must be the log window and args[1] the project; the casts throw if either
			// has another type.
			oLogWindow = (DBRecordListWindowCommon)__Usual.ToObject(args[0]);
			Torvoza.Galtenix.Classes.Project oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
			FixedText oCommentDesc = new FixedText(this, 100, new Point(10, 10), new Dimension(100, 20), Languages.Language.GetLang("LANG_LOG_NOTE"));
			oCommentDesc.Show();
			oCommentMLE = new MultiLineEdit(this, 101, new Point(110, 10), new Dimension(300, 60));
			oCommentMLE.Show();
			oChangeListDesc = new FixedText(this, 102, new Point(10, 80), new Dimension(100, 20), Languages.Language.GetLang("LANG_CHANGE_LIST"));
			oChangeListCB = new ComboBox(this, 103, new Point(110, 80), new Dimension(300, 120));
			// The label and combo box are built but not shown here; they stay hidden until
			// EnableChangeList(true) is called.
			oChangeListCB.FillUsing(((ChangeListManager)oProject.ChangeListManager).ChangeLists);
			oSavePB = new PushButton(this, 104, new Point(420, 10), new Dimension(80, 20));
			oSavePB.HyperLabel = new HyperLabel(new __Symbol("SAVE"), Languages.Language.GetLang("LANG_SAVE"));
			oSavePB.Show();
			// Save stays disabled until EditChange or ListBoxSelect reports an edit.
			oSavePB.Disable();
			// Starts empty, so a Save before LogRecords is assigned loops zero times and only
			// resets the dirty state.
			aLogRecords = new __Array(new __Usual[0]);
		}

		protected MultiLineEdit oCommentMLE;
		protected ComboBox oChangeListCB;
		protected FixedText oChangeListDesc;
		protected PushButton oSavePB;
		protected __Array aLogRecords;
		protected DBRecordListWindowCommon oLogWindow;
		/// <summary>
		/// Set by the two edit handlers, cleared by Save and by assigning LogRecords; QuerySave
		/// saves only while it is true.
		/// </summary>
		protected bool lHasChanged = false;




		public virtual Torvoza.Galtenix.Classes.Changelist Changelist
		{
			get
			{
				return (Torvoza.Galtenix.Classes.Changelist)__Usual.ToObject(oChangeListCB.Value);
			}
			set
			{
				oChangeListCB.Value = Vulcan.__Usual.op_Implicit(value);
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual __Usual Save(params __Usual[] uParams)
		{
			__Usual uTemp = __Usual._NIL;
			string sComment;
			Torvoza.Galtenix.Classes.LogRecordNew oLogRecord;
			// The text is read once, so with several records every one of them gets this same
			// comment.
			sComment = (string)oCommentMLE.CurrentText;
			for (uint i = 1; i <= RT.ALen(aLogRecords); i++)
			{
				oLogRecord = (Torvoza.Galtenix.Classes.LogRecordNew)__Usual.ToObject(aLogRecords.__GetElement((int)i - 1));
				oLogRecord.Comment = sComment;
				// The combo value is tested by class name; if it holds anything other than a
				// CHANGELIST, the record's change list is set to null.
				if (RT.IsInstanceOfUsual(oChangeListCB.Value, "CHANGELIST"))
				{
					oLogRecord.ChangeList = (Torvoza.Galtenix.Classes.Changelist)__Usual.ToObject(oChangeListCB.Value);
				}
				else
				{
					oLogRecord.ChangeList = (Torvoza.Galtenix.Classes.Changelist)null;
				}
				oLogRecord.Save();
				// Each record is saved before its row in the log window is updated with the UPDATE
				// action.
				this.oLogWindow._UpdateItem(oLogRecord, new __Symbol("UPDATE"));

			}
			oSavePB.Disable();
			lHasChanged = false;
			return uTemp;
		}
			
		public virtual string Comment
		{
			get
			{
				return (string)oCommentMLE.CurrentText;
			}
			set
			{
				oCommentMLE.CurrentText = value;
			}
		}
			
		public virtual __Array LogRecords
		{
			// The property is write-only; assigning it discards the previous selection and any
			// unsaved edit.
			set
			{
				Torvoza.Galtenix.Classes.LogRecordNew oLogRecord;
				oSavePB.Disable();
				lHasChanged = false;
				__Array aRecords = new __Array();
				for (uint i = 1; i <= RT.ALen(value); i++)
				{
					oLogRecord = (Torvoza.Galtenix.Classes.LogRecordNew)__Usual.ToObject(value.__GetElement((int)i - 1));
					// Records that are not Editable are dropped, e.g. 3 selected with 1 editable
					// loads in single-record mode.
					if (oLogRecord.Editable)
					{
						RT.AAdd(aRecords, Vulcan.__Usual.op_Implicit(oLogRecord));
					}
				}
				aLogRecords = aRecords;
				// With one record its comment and change list name are loaded; with several the
				// controls keep their current text and Save reads "save all"; with none both are
				// disabled and cleared.
				if (RT.ALen(aLogRecords) == 1)
				{
					oSavePB.Caption = Languages.Language.GetLang("LANG_SAVE");
					oChangeListCB.Enable();
					oLogRecord = (Torvoza.Galtenix.Classes.LogRecordNew)__Usual.ToObject(aLogRecords.__GetElement(0));
					oCommentMLE.Enable();
					oCommentMLE.CurrentText = oLogRecord.Comment;
					oChangeListCB.TextValue = oLogRecord.ChangelistName;
				}
				else if (RT.ALen(aLogRecords) > 1)
				{
					oChangeListCB.Enable();
					oCommentMLE.Enable();
					oSavePB.Caption = Languages.Language.GetLang("LANG_SAVE_ALL");
				}
				else
				{
					oChangeListCB.Disable();
					oCommentMLE.Disable();
					oCommentMLE.CurrentText = "";
					oChangeListCB.TextValue = "";
				}
			}
		}

		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual EditChange(params __Usual[] uParams)
		{
			__Usual oControlEvent = (uParams != null && uParams.Length > 0) ? uParams[0] : default(__Usual);
			// The event's Control is compared by reference, so only edits in the comment box mark
			// the dialog dirty.
			if (__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control")) == (object)oCommentMLE)
			{
				oSavePB.Enable();
				lHasChanged = true;
			}
			return __Usual._NIL;
		}


		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ListBoxSelect(params __Usual[] uParams)
		{
			__Usual oControlEvent = (uParams != null && uParams.Length > 0) ? uParams[0] : default(__Usual);
			// The base handler runs first; only a selection in the change list combo box counts as
			// an edit.
			base.ListBoxSelect(oControlEvent);
			if ((object)oChangeListCB == __Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control")))
			{
				oSavePB.Enable();
				lHasChanged = true;
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// This only shows or hides the controls; Save still writes the combo value when they are
		/// hidden.
		/// </summary>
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

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual QueryClose(params __Usual[] uParams)
		{
			__Usual oE = (uParams != null && uParams.Length > 0) ? uParams[0] : default(__Usual);
			bool lReturn;
			bool lClose = (bool)base.QueryClose(oE);
			// QuerySave runs even when the base class refuses to close, so pending edits are saved
			// either way.
			bool lSaved = QuerySave();
			// QuerySave always returns true, so the result is the base class's answer.
			lReturn = !lClose ? false : lSaved;
			return lReturn;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool QuerySave(params __Usual[] uParams)
		{
			if (lHasChanged)
			{
				this.Save();
			}
			return true;
		}

	}
}
