using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using RtFunctions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBItemDetailWindow : ResizableDialog, IExport2Excel, IExport2Word
{

	protected Project oProject;
	protected DBRecord oItem;
	protected string cTitle;

	// GUI Elements
	protected GUIElementDBItemContainer oContainer;
	protected Vulcan.VO.PushButton oSaveButton;

	// Variables
	protected bool lHasChanged;
	protected bool lIsReadOnly;


	// List of all GUIElements, required for export
	protected Vulcan.__Array aGUIElements;

	public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] args)
	{
		Vulcan.__Usual oControlEvent = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			oControlEvent = args[0];
		}

		base.ButtonClick(new Vulcan.__Usual[] { oControlEvent });

		if ((object)this != null)
		{
			if (Vulcan.__Usual.ToObject(RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")) != null)
			{
				// Only checkbox clicks count as value changes; other buttons leave the flag alone.
				if (RtFunctions.IsInstanceOf(Vulcan.__Usual.ToObject(RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")), "CHECKBOX"))
				{
					//If we are in normal mode then this might indicate a value change
					if (!lIsReadOnly)
					{
						lHasChanged = true;
					}
				}
			}
		}

		return Vulcan.__Usual._NIL;
	}

	public override Vulcan.__Usual DateTimeSelectionChanged(params Vulcan.__Usual[] args)
	{
		Vulcan.__Usual oDE = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			oDE = args[0];
		}

		//DateTime value changed!
		lHasChanged = true;
		base.DateTimeSelectionChanged(new Vulcan.__Usual[] { oDE });

		return Vulcan.__Usual._NIL;
	}

	public override Vulcan.__Usual Draw(params Vulcan.__Usual[] args)
	{
		Vulcan.__Usual oDrawer = default(Vulcan.__Usual);
		Vulcan.__Usual oPoint = default(Vulcan.__Usual);
		Vulcan.__Usual nNoCols = default(Vulcan.__Usual);
		Vulcan.__Usual aElementAlignment = default(Vulcan.__Usual);
		Vulcan.__Usual aBB = default(Vulcan.__Usual);
		if (args != null)
		{
			if (args.Length > 0) oDrawer = args[0];
			if (args.Length > 1) oPoint = args[1];
			if (args.Length > 2) nNoCols = args[2];
			if (args.Length > 3) aElementAlignment = args[3];
			if (args.Length > 4) aBB = args[4];
		}

		Vulcan.VO.BoundingBox retval = (Vulcan.VO.BoundingBox)Vulcan.__Usual.ToObject(RtFunctions.Send(new Vulcan.__Usual[] {
			oDrawer,
			(Vulcan.__Usual)new Vulcan.__Symbol("DRAW"),
			new Vulcan.__Usual((object)this),
			oPoint,
			nNoCols,
			aElementAlignment,
			aBB }));

		//Add elements to our own array so we can easily export it
		Library.Functions.AAppend(this.aGUIElements, (Vulcan.__Array)RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oDrawer), "GUIElements"));

		//Reset HasChanged
		lHasChanged = false;
		return new Vulcan.__Usual((object)retval);
	}

	/// <summary>
	/// Any edit change marks the record as changed, even when the text itself is the same.
	/// </summary>
	public override Vulcan.__Usual EditChange(params Vulcan.__Usual[] args)
	{
		//EditChange occours when the focus changes, or when return is pressed
		Vulcan.__Usual oControlEvent = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			oControlEvent = args[0];
		}

		base.EditChange(new Vulcan.__Usual[] { oControlEvent });


		//Check if its still valid
		if ((object)this != null)
		{
			//We changed a value indicate this somewhere and prompt for save
			lHasChanged = true;
		}

		return Vulcan.__Usual._NIL;
	}

	public override bool Export2Excel()
	{
		bool retval;

		//Call DoExport2Excel and return new value
		retval = this.DoExport2Excel(null, 0);
		return retval;
	}

	public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
	{
		bool retval;
		ExcelWriter myWriter;
		bool lUseLocalWriter = true;

		//Allow to pass a external excel list writer
		if (oWriter == null)
		{
			oWriter = new ExcelWriter();
			// If the writer cannot start, nothing is written and false is returned.
			if (!oWriter.Start())
			{
				retval = false;
				return retval;
			}
		}
		else
		{
			lUseLocalWriter = false;
		}

		//Write GUIElements to excel
		try
		{
			// The writer is cast to ExcelWriter, so a passed-in writer must be of that type.
			myWriter = (ExcelWriter)oWriter;
			myWriter.WriteGUIElements(this.aGUIElements, (string)this.Caption, this.oProject);
		}
		catch (ExcelWrapperException eExcelEx)
		{
			// Excel errors are shown to the user and reported as a false result instead of being
			// thrown on.
			new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, (Vulcan.__Usual)eExcelEx.Message).Show();
			retval = false;
			return retval;
		}

		//Clean Up
		if (lUseLocalWriter)
		{
			myWriter.Show();
		}

		retval = true;
		return retval;
	}

	public override bool Export2Word()
	{
		bool retval;

		//Call DoExport2Word and return new value
		retval = this.DoExport2Word(null, 0);
		return retval;
	}

	public override bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
	{
		bool retval;
		WordWriter myWriter;
		bool lUseLocalWriter = true;

		//Allow to pass a external word list writer
		if (oWriter == null)
		{
			oWriter = new WordWriter();
			if (!oWriter.Start())
			{
				retval = false;
				return retval;
			}
		}
		else
		{
			lUseLocalWriter = false;
		}

		//Write GUIElements to word
		myWriter = (WordWriter)oWriter;
		myWriter.WriteGUIElements(this.aGUIElements, (string)this.Caption, this.oProject);

		if (lUseLocalWriter)
		{
			myWriter.Show();
		}

		retval = true;
		return retval;
	}

	public override Vulcan.__Usual Destroy(params Vulcan.__Usual[] args)
	{
		Vulcan.__Usual retval;

		//Destroy Context menu first
		if (Vulcan.__Usual.ToObject(this.ContextMenu) != null)
		{
			//Context Menu might be used, so destroy first
			RtFunctions.Send(new Vulcan.__Usual[] { this.ContextMenu, (Vulcan.__Usual)new Vulcan.__Symbol("DESTROY") });
			this.ContextMenu = new Vulcan.__Usual((object)null);
		}

		retval = base.Destroy();
		return retval;
	}

	public override bool HasChanged
	{
		get { return this.lHasChanged; }
		set { this.lHasChanged = value; }
	}

	public override DBRecord Item
	{
		get { return this.oItem; }
	}

	public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] args)
	{
		Vulcan.__Usual oControlEvent = default(Vulcan.__Usual);
		if (args != null && args.Length > 0)
		{
			oControlEvent = args[0];
		}

		base.ListBoxSelect(new Vulcan.__Usual[] { oControlEvent });


		//Check if its still valid
		if ((object)this != null)
		{
			//Indeed, we changed a value: Mark it
			if ((Vulcan.__Usual.ToObject(oControlEvent) != null) && (Vulcan.__Usual.ToObject(RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")) != null))
			{
				lHasChanged = true;
			}
		}

		return Vulcan.__Usual._NIL;
	}

	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		bool retval;

		// Is this the same value as our actual value?
		if (((object)this.oItem == (object)oItem) && (!lForceReload))
		{
			// Yes... ignore this call
			retval = true;
		}
		else
		{
			this.oItem = oItem;

			//Refresh our container
			if (this.oContainer != null)
			{
				this.oContainer.Item = oItem;
				// The changed flag is cleared only when a container exists to show the new record.
				this.HasChanged = false;
			}

			retval = true;
		}

		return retval;
	}

	public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] args)
	{
		if (lHasChanged)
		{
			// Prompt if the user wants to save
			if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
			{
				this.Save();
			}
			else
			{
				// Declining the prompt reloads the record, which drops the edits and clears the
				// flag.
				this.Load(oItem, true);
			}
		}

		// The window always closes, whether the save succeeded or not.
		return (Vulcan.__Usual)true;
	}

	public override void Reload(params Vulcan.__Usual[] args)
	{
		//Reload the item if it exists
		if (this.oItem != null)
		{
			this.Load(this.oItem, true);
		}
	}

	public override bool Save(params Vulcan.__Usual[] args)
	{
		bool retval;
		bool lNew = false;


		//Check if we need to save and our HasChanged flag
		if ((lHasChanged) && (this.oItem != null))
		{
			//Check if its a new item
			if (this.oItem.IsNew)
			{
				lNew = true;
			}

			//Let the container handle the save
			if (this.oContainer.Save())
			{
				this.lHasChanged = false;

				//Notify our parent window (if any).
				if (RtFunctions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY"))
				{
					if (lNew)
					{
						RtFunctions.Send(new Vulcan.__Usual[] {
							this.Owner,
							(Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"),
							(Vulcan.__Usual)new Vulcan.__Symbol("ADD"),
							new Vulcan.__Usual((object)this.oItem) });
					}
					else
					{
						RtFunctions.Send(new Vulcan.__Usual[] {
							this.Owner,
							(Vulcan.__Usual)new Vulcan.__Symbol("NOTIFY"),
							(Vulcan.__Usual)new Vulcan.__Symbol("SAVE"),
							new Vulcan.__Usual((object)this.oItem) });
					}
				}
			}
			else
			{
				return false;
			}
		}


		// Nothing to save, or no record loaded, still counts as success.
		retval = true;


		return retval;
	}

	public override void SetFocusInDefaultControl(params Vulcan.__Usual[] args)
	{
	}

	public override void SetReadOnly(bool lValue)
	{
		Vulcan.__Array oC;
		Vulcan.__Array aElements;
		uint nFound;
		GUIElement oGUI;

		// Remember our state
		lIsReadOnly = lValue;

		//Get all Children
		oC = (Vulcan.__Array)this.GetAllChildren();

		for (uint x = 1u; x <= RtFunctions.ALen(oC); x++)
		{
			Vulcan.VO.Control oEach;
			if (RtFunctions.IsInstanceOf(Vulcan.__Usual.ToObject(oC.__GetElement((int)x - 1)), "CONTROL"))
			{
				oEach = (Vulcan.VO.Control)Vulcan.__Usual.ToObject(oC.__GetElement((int)x - 1));
			}
			else
			{
				continue;
			}

			bool lChildFound = false;
			uint nLen = RtFunctions.ALen(aGUIElements);

			//Get the GUIElement that has the current control
			for (uint nPos = 1u; nPos <= nLen; nPos++)
			{
				aElements = (Vulcan.__Array)aGUIElements.__GetElement((int)nPos - 1);
				// AScan is 1-based and returns 0 when no element wraps this control; the index is
				// shifted by one for the 0-based __GetElement.
				nFound = RtFunctions.AScan(new Vulcan.__Usual[] { (Vulcan.__Usual)aElements, (Vulcan.__Usual)(Vulcan.Codeblock)new ControlCodeblock(oEach) });

				// Found something?
				if (nFound != 0u)
				{
					//Get the GUIElement object
					oGUI = (GUIElement)Vulcan.__Usual.ToObject(aElements.__GetElement((int)nFound - 1));

					//Toggle read only
					bool lOldHasChanged = this.HasChanged;
					// Switching an element to read-only can raise the same change events as user
					// edits, so the flag is cleared again unless it was already set before the
					// switch.
					oGUI.SetReadOnly(lValue);
					lChildFound = true;

					//Reset HasChanged
					if (!lOldHasChanged && HasChanged)
					{
						this.HasChanged = false;
					}

					// A control belongs to at most one element, so the search stops at the first
					// match.
					break;
				}
			}

			// Label, always visible
			if (RtFunctions.IsInstanceOf(oEach, "FIXEDTEXT") || lChildFound)
			{
				continue;
			}

			// Ok and Cancel: push buttons that end the window or dialog keep working, so a
			// read-only dialog can still be closed; other push buttons go with "Other" below.
			if (RtFunctions.IsInstanceOf(oEach, "PUSHBUTTON") && ((RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oEach.HyperLabel), "NameSym") == (Vulcan.__Usual)new Vulcan.__Symbol("ENDWINDOW")) || (RtFunctions.IVarGet(Vulcan.__Usual.ToObject(oEach.HyperLabel), "NameSym") == (Vulcan.__Usual)new Vulcan.__Symbol("ENDDIALOG"))))
			{
				continue;
			}
			// edit or colsel
			if (RtFunctions.IsInstanceOf(oEach, "SINGLELINEEDIT") || RtFunctions.IsInstanceOf(oEach, "MULTILINEEDIT"))
			{
				// Edit controls get ReadOnly instead of Disable; every other control is disabled
				// or enabled as a whole.
				oEach.ReadOnly = (Vulcan.__Usual)lValue;
			}
			// Other
			else
			{
				if (lValue)
				{
					oEach.Disable();
				}
				else
				{
					oEach.Enable();
				}
			}
		}
	}

	public override string Title
	{
		get { return this.cTitle; }
	}

	/// <summary>
	/// Search block for AScan that matches an element whose Control is this exact control object.
	/// </summary>
	private sealed class ControlCodeblock : Vulcan.Codeblock
	{
		private readonly Vulcan.VO.Control oControl;

		/// <summary>
		/// The base takes 1 because AScan passes one array element to the block.
		/// </summary>
		public ControlCodeblock(Vulcan.VO.Control oControl) : base(1)
		{
			this.oControl = oControl;
		}

		public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual e = default(Vulcan.__Usual);
			if (args != null && args.Length > 0)
			{
				e = args[0];
			}

			return (Vulcan.__Usual)(Vulcan.__Usual.ToObject(RtFunctions.IVarGet(Vulcan.__Usual.ToObject(e), "Control")) == (object)this.oControl);
		}
	}
}
