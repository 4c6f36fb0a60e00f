/*
 * Builds a form element from a single-line edit, a select push button and a clear push button laid
 * out in one row. The element's value lives either in the edit's text or in a separately stored
 * method result. The constructor reads its arguments and works out the widths. Draw creates and
 * places the controls from those widths. The enable, disable, hide, read-only and mark overrides
 * then pass each state on to whichever controls Draw created. Type 3 builds only a text-labelled
 * button, types below 2 add the clear button, and types from 1 up make the edit read-only.
 */
using System;
using System.ComponentModel;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

using VulcanVOWin32APILibrary;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

using enums = VulcanVOWin32APILibrary.Enums;
using funcs = VulcanVOWin32APILibrary.Functions;

using Library;

public class GUIElementButton : GUIElement {

	protected SingleLineEdit oSLE;
	protected PushButton oClear;
	protected bool lGetDataFromTextField;

	protected int nSpaceBetweenElements;
	protected int nSLEWidth;
	protected int nButtonWidth;
	protected int nType;

	protected string cButtonLable;
	protected string cSym;
	/// <summary>
	/// Set by Draw and used by Click as the owner of the info box.
	/// </summary>
	protected Window oOwner;

	/// <summary>
	/// Holds the value when the shown text is not the value itself; Value reads it once
	/// lEditableResult is false.
	/// </summary>
	protected string cMethodResult;
	/// <summary>
	/// Starts true in the constructor; Draw and SetMethodResult can only clear it, and nothing here
	/// sets it back.
	/// </summary>
	protected bool lEditableResult;

	#region Overrides

	[ClipperCallingConvention(new string[] { })]
	public override void Clear(params __Usual[] a) {
		base.Clear();
		if (!Empty(oSLE)) {
			oSLE.TextValue = "";
			// Assigning Value goes through SetMethodResult with empty text and value, so
			// cMethodResult is emptied too while lEditableResult stays as it is.
			Value = "";
		}
	} // Clear

	[ClipperCallingConvention(new string[] { })]
	public override void Disable(params __Usual[] a) {
		base.Disable();
		if (!Empty(oClear)) {
			oClear.Disable();
		}
		// Dropping the stored result means a non-editable result no longer counts in HasChanged.
		cMethodResult = "";
		if (!Empty(oSLE)) {
			oSLE.Value = "";
			oSLE.Disable();
		}
	} // Disable

	[ClipperCallingConvention(new string[] { })]
	public override void _DoSetReadOnly(params __Usual[] a) {
		// Nothing is done while the element is disabled, so a read-only change made then is not
		// passed to the child controls here.
		if (lEnabled) {
			if (lIsReadOnly) {
				if (!Empty(oClear)) {
					oClear.Disable();
				}
				if (!Empty(oCon)) {
					oCon.Disable();
				}
			} else {
				if (!Empty(oClear)) {
					oClear.Enable();
				}
				if (!Empty(oCon)) {
					oCon.Enable();
				}
			}

			if (!Empty(oSLE)) {
				// The edit is writable only when the element is not read-only and the result is
				// editable; type 1 clears lEditableResult in Draw, so its edit stays read-only
				// either way.
				if (!lIsReadOnly && lEditableResult) {
					oSLE.ReadOnly = false;
				} else {
					oSLE.ReadOnly = true;
				}
			}
		}
	} // _DoSetReadOnly

	[ClipperCallingConvention(new string[] { })]
	public override void Enable(params __Usual[] a) {
		base.Enable();

		if (!Empty(oClear)) {
			oClear.Enable();
		}
		if (!Empty(oSLE)) {
			oSLE.Enable();
		}
	} // Enable

	public override unsafe void _MarkElement(MarkType nType) {
		// Only search and execute marks on an element with an edit are handled here; other marks,
		// and type 3 which has no edit, go to the base class.
		if ((nType == MarkType.SearchResult || nType == MarkType.ExecuteResult) && !Empty(oSLE)) {
			bool lRepaint;
			if (nType == MarkType.SearchResult) {
				// A search mark adds a background brush and needs a repaint only if there was
				// none; an execute mark removes it and needs a repaint only if one was there.
				lRepaint = Empty(oSLE.Background);
				oSLE.Background = new Brush(new Color(4));
			} else {
				lRepaint = !Empty(oSLE.Background);
				oSLE.Background = __Usual._NIL;
			}

			if (lRepaint) {
				// A mouse-move message to the edit's window serves as the trigger to redraw it
				// with the new background.
				funcs.SendMessage(oSLE.Handle(), (uint)enums.WM_Messages.WM_MOUSEMOVE, 0u, 0);
			}
		} else {
			base._MarkElement(nType);
		}
	} // _MarkElement

	public virtual PushButton ClearButton {
		get {
			return this.oClear;
		}
	} // ClearButton

	public virtual HyperLabel HyperLabel {
		// Returns the label Draw gives the select button, named by the symbol from cSym.
		get { return (HyperLabel)__Usual.ToObject(oCon.HyperLabel); }
	} // HyperLabel

	public override bool Click(Control oCon) {
		// Shows the localized not-implemented message in the owner window stored by Draw and
		// reports the click as handled.
		new InfoBox(oOwner, "", Language.GetLang("LANG_REPORT_METHOD_NOT_IMPLEMENTED")).Show();
		return true;
	} // Click


	/// <summary>
	/// Reads the pointer value as eight 4-bit fields forming two horizontal and two vertical
	/// fractions, adds each pair, and packs the sums into the low 16 bits; for example 0x12011201
	/// gives 1/2 + 1/2 = 2/2 and 0/1 + 0/1 = 0/1, so the result is 0x00002201.
	/// </summary>
	private unsafe void* GetMoveOwnerAlignmentOnly(void* ptOrgOA) {
		int nOrgOA = (int)(IntPtr)ptOrgOA;
		uint uHNum, uHDen, uVNum, uVDen;

		uint uHNum1 = checked((uint)((nOrgOA & unchecked((int)0xF0000000)) / 0x0F000000));
		uint uHDen1 = checked((uint)((nOrgOA & 0x0F000000) / 0x00F00000));
		uint uVNum1 = checked((uint)((nOrgOA & 0x00F00000) / 0x000F0000));
		uint uVDen1 = checked((uint)((nOrgOA & 0x000F0000) / 0x0000F000));
		uint uHNum2 = checked((uint)((nOrgOA & 0x0000F000) / 0x00000F00));
		uint uHDen2 = checked((uint)((nOrgOA & 0x00000F00) / 0x000000F0));
		uint uVNum2 = checked((uint)((nOrgOA & 0x000000F0) / 0x0000000F));
		uint uVDen2 = checked((uint)((nOrgOA & 0x0000000F) / 0x00000001));

		// Different denominators are cross-multiplied after any zero is raised to 1, so 1/2 + 1/3
		// gives 5/6.
		if (uHDen1 != uHDen2) {
			uHDen1 = (uint)Max(uHDen1, 1);
			uHDen2 = (uint)Max(uHDen2, 1);

			uHNum = checked(uHNum2 * uHDen1 + uHNum1 * uHDen2);
			uHDen = checked(uHDen1 * uHDen2);
		} else {
			uHNum = checked(uHNum2 + uHNum1);
			uHDen = uHDen1;
		}
		if (uVDen1 != uVDen2) {
			uVDen1 = (uint)Max(uVDen1, 1);
			uVDen2 = (uint)Max(uVDen2, 1);

			uVNum = checked(uVNum2 * uVDen1 + uVNum1 * uVDen2);
			uVDen = checked(uVDen1 * uVDen2);
		} else {
			uVNum = checked(uVNum2 + uVNum1);
			uVDen = uVDen1;
		}

		// Each sum is written in decimal after four zeros and the string is parsed as hex, so
		// single-digit sums land one per nibble and the upper half is zero.
		String cOA = String.Format("0000{0}{1}{2}{3}", uHNum, uHDen, uVNum, uVDen);
		int nOA = Int32.Parse(cOA, System.Globalization.NumberStyles.HexNumber);
		return (void*)nOA;
	} // GetMoveOwnerAlignmentOnly


	public override Control Control {
		get {
			return this.oSLE;
		}
	} // Control

	public override unsafe void Draw(Window oOwner, Point oPoint) {
		Point oPointBtn, oPointBtnClear;
		__Usual ptOA;

		this.oOwner = oOwner;

		// All three controls share the Y coordinate 20 above the given point.
		oPoint = new Point(oPoint.X, oPoint.Y - 20);
		// With the defaults and X = 10 the select button starts at 108 and the clear button at
		// 130, ending at 150; for type 3 nSLEWidth is -2, which cancels the spacing and puts the
		// button at X.
		oPointBtn = new Point(oPoint.X + nSLEWidth + nSpaceBetweenElements, oPoint.Y);
		oPointBtnClear = new Point(oPointBtn.X + nSpaceBetweenElements + nButtonWidth, oPointBtn.Y);

		// Only a pointer alignment is combined; the buttons get the combined value while the edit
		// keeps the original.
		ptOA = OwnerAlignment;
		if (IsPtr(OwnerAlignment)) {
			ptOA = (__Usual)(IntPtr)GetMoveOwnerAlignmentOnly((void*)OwnerAlignment);
		}

		if (nType != 3) {
			this.oSLE = new SingleLineEdit(oOwner, -1, oPoint, new Dimension(nSLEWidth, 20), (uint)enums.ControlStyles.ES_AUTOHSCROLL);
			oSLE.SetStyle((uint)enums.ControlStyles.WS_TABSTOP);
			oSLE.SetStyle((uint)enums.ControlStyles.WS_BORDER, false);
			oSLE.ToolTipText = cToolTipText;
			oSLE.OwnerAlignment = OwnerAlignment;
			oSLE.Show();

			// Type 1 and up gets a read-only edit, and Value then reads the stored method result.
			if (nType >= 1) {
				oSLE.ReadOnly = true;
				lEditableResult = false;
			}
		}

		this.oCon = new PushButton(oOwner, -1, oPointBtn, new Dimension(nButtonWidth, 20));
		((PushButton)oCon).HyperLabel = new HyperLabel(String2Symbol(cSym), "", "", "");
		if (nType != 3) {
			((PushButton)oCon).Image = Library.Functions.GetIcon(5, 16);
		} else {
			((PushButton)oCon).TextValue = cButtonLable;
		}
		((PushButton)oCon).SetStyle((uint)enums.ControlStyles.WS_TABSTOP);
		oCon.ToolTipText = cToolTipText;
		oCon.Show();

		if (nType < 2) {
			this.oClear = new PushButton(oOwner, -1, oPointBtnClear, new Dimension(nButtonWidth, 20));
			// The clear button is named cSym prefixed with Clear, and its Value holds cSym.
			oClear.HyperLabel = new HyperLabel(String2Symbol("Clear"+cSym), "", "", "");
			oClear.Image = Library.Functions.GetIcon(240, 16);
			oClear.SetStyle((int)enums.ControlStyles.WS_TABSTOP);
			oClear.Value = cSym;
			oClear.OwnerAlignment = ptOA;
			oClear.Show();
		}

		PostDraw();

		// The select button's alignment is set only after PostDraw, and type 3 leaves it
		// unchanged.
		if (nType != 3) {
			oCon.OwnerAlignment = ptOA;
		}
	} // Draw

	public override bool HasChanged {
		get {
			if (lDeleted || lForceChanged) {
				return true;
			} else if (lEditableResult && !Empty(oSLE) && !Empty(oSLE.TextValue) || !lEditableResult && !Empty(cMethodResult)) {
				return true;
			} else {
				return false;
			}
		}
	} // HasChanged

	[ClipperCallingConvention(new string[] { })]
	public override void Hide(params __Usual[] a) {
		base.Hide();

		if (!Empty(oClear)) {
			oClear.Hide();
		}
		if (!Empty(oSLE)) {
			oSLE.Hide();
		}
	} // Hide

	public virtual void SetMethodResult(string cText, string cValue) {
		// Needs the edit created by Draw; when the text differs from the value, as with the
		// localized set text, the element stops treating the edit text as its value.
		oSLE.TextValue = cText;
		cMethodResult = cValue;
		if (!Library.Functions.StrEquals(cText, cValue)) {
			lEditableResult = false;
		}
	} // SetMethodResult

	[ClipperCallingConvention(new string[] { "cSym", "nType", "cButtonLable", "cToolTipText", "oDimension" })]
	public GUIElementButton(params __Usual[] a) {
		__Usual uSym = default(__Usual), uType = default(__Usual), uButtonLable = default(__Usual), uToolTipText = default(__Usual), oDimension = default(__Usual);
		// Arguments fill cSym, nType, cButtonLable, cToolTipText and oDimension in that order;
		// missing ones are defaulted below.
		if (a != null && a.Length > 0) {
			uSym = a[0];
			if (a.Length > 1) {
				uType = a[1];
				if (a.Length > 2) {
					uButtonLable = a[2];
					if (a.Length > 3) {
						uToolTipText = a[3];
						if (a.Length > 4) {
							oDimension = a[4];
						}
					}
				}
			}
		}
		lGetDataFromTextField = false;
		nSpaceBetweenElements = 2;
		nSLEWidth = 96;
		nButtonWidth = 20;
		cButtonLable = "";
		cSym = "";
		cMethodResult = "";
		lEditableResult = true;

		Default(ref uSym, ""); Default(ref uType, 0); Default(ref uButtonLable, ""); Default(ref uToolTipText, "");

		this.CanAssignWidth = true;

		// Without a dimension, type 3 gets a 45 by 20 button and the others the full row, 96 + 2*2
		// + 2*20 = 140 wide; with one, type 3 takes its button width from it.
		if (Empty(oDimension)) {
			if (uType == 3) {
				oDimension = new Dimension(45, 20);
				nButtonWidth = 45;
			} else {
				oDimension = new Dimension(nSLEWidth + 2 * nSpaceBetweenElements + 2 * nButtonWidth, 20);
			}
		} else {
			if (uType == 3) {
				nButtonWidth = (int)IVarGet(__Usual.ToObject(oDimension), "Width");
			}
		}

		this.cSym = (string)(uSym);
		this.nType = (int)(uType);
		this.cButtonLable = (string)(uButtonLable);
		this.cToolTipText = (string)(uToolTipText);
		this.oSize = (Dimension)__Usual.ToObject(oDimension);

		// The edit gets what remains after buttons and spacings, 140 - 44 = 96 by default for
		// types below 2, and one button and spacing less is subtracted for the rest.
		if (nType < 2) {
			nSLEWidth = oSize.Width - (2 * nSpaceBetweenElements + 2 * nButtonWidth);
		} else {
			nSLEWidth = oSize.Width - (nSpaceBetweenElements + nButtonWidth);
		}
	} // Constructor

	public virtual PushButton SelectButton {
		get {
			return (PushButton)oCon;
		}
	} // SelectButton

	public virtual string TextValue {
		get {
			// Reads the edit directly, which Draw creates and type 3 never has.
			return (string)oSLE.TextValue;
		}
	} // TextValue


	public override int Width {
		set {
			// Height stays 20, and the edit width is recomputed with the two-button formula.
			oSize = new Dimension(value, 20);
			nSLEWidth = oSize.Width - (2 * nSpaceBetweenElements + 2 * nButtonWidth);
		}
	} // Width

	public override __Usual Value {
		get {
			// Type 3 has no edit, so reads give 0 and writes are ignored.
			if (nType == 3) {
				return 0;
			} else if (lEditableResult) {
				return oSLE.TextValue;
			} else {
				return cMethodResult;
			}
		}
		set {
			if (nType == 3) {
				return;
			} else if (lEditableResult) {
				// An editable result shows the value itself; otherwise an empty value empties the
				// text, and any other value, e.g. 42, is stored as "42" behind the localized set
				// text.
				SetMethodResult(AsString(value), AsString(value));
			} else if (Empty(value)) {
				SetMethodResult("", AsString(value));
			} else {
				SetMethodResult(Language.GetLang("LANG_SET"), AsString(value));
			}
		}
	} // Value
	#endregion Overrides

} // GUIElementButton
