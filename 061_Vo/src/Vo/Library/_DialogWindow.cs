/*
 * Builds a form dialog at run time from parallel label and type arrays, then reads and writes the
 * typed-in text in the same order. The constructor starts an empty aElems and hands the caller's
 * arguments to New. New checks the array lengths, works out the dialog size and the position of
 * each field, creates one label plus one input control per entry, and adds the two buttons. Values
 * and Fields then work on aElems. OKButton and CancelButton end through EndDialog, which raises
 * DialogClosingEvent with the result before the base class closes the window.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using Desktop.Common.Dialogs.Legacy;

namespace Vo.Library
{
	public class _DialogWindow : Vulcan.VO.DialogWindow, IVulcanDialog
	{
		/// <summary>
		/// VO's Init(oOwner, nDialogType, cCaption, aLabels, aTypes, aDefault [, lModal, aWidths, aElemWidths]), as
		/// DialogWindowStarter and the copy, user and quantity dialogs make it: the fields, in label order in aElems
		/// (Values and Fields read them), with OK and Cancel (New).
		/// </summary>
		public _DialogWindow(params __Usual[] args) : base(args)
		{
			// Must exist before New runs, because New appends every input control to it with AAdd.
			aElems = new __Array();
			// Only args[1] to args[5], args[7] and args[8] are passed on; args[6] is not read
			// here. The optional arrays become null when the caller passes fewer arguments.
			this.New((int)args[1], (string)args[2], (__Array)__Usual.ToObject(args[3]), (__Array)__Usual.ToObject(args[4]), (__Array)__Usual.ToObject(args[5]),
				args.Length > 7 ? (__Array)__Usual.ToObject(args[7]) : null, args.Length > 8 ? (__Array)__Usual.ToObject(args[8]) : null);
		}

		/// <summary>
		/// Win32 style bits and dialog result IDs used when creating and styling the controls. The
		/// two USUAL_ codes are compared with UsualType results for aElemWidths entries.
		/// </summary>
		private const int ES_AUTOHSCROLL = 0x0080;
		private const int ES_PASSWORD = 0x0020;
		private const int SS_SUNKEN = 0x1000;
		private const int WS_TABSTOP = 0x00010000;
		private const int WS_BORDER = 0x00800000;
		private const int BS_DEFPUSHBUTTON = 0x0001;
		private const int BS_AUTOCHECKBOX = 0x0003;
		private const int BS_LEFTTEXT = 0x0020;
		private const int IDOK = 1;
		private const int IDCANCEL = 2;
		private const uint USUAL_LONG = 1;
		private const uint USUAL_ARRAY = 5;

		// Fields
		protected __Array aElems;
		/// <summary>
		/// Called from EndDialog with the integer result, before the window is closed.
		/// </summary>
		private EventHandler<int> eDialogClosingEvent;

		// Properties 
		public override EventHandler<int> DialogClosingEvent
		{
			get
			{
				return eDialogClosingEvent;
			}
			set
			{
				eDialogClosingEvent = value;
			}
		}

		// Methods
		public override void Focus()
		{
			this.SetFocus();
		}

		// Properties 
		public override __Array Fields
		{
			get
			{
				return aElems;
			}
		}

		// Methods 
		public override unsafe IntPtr GetHandle()
		{
			IntPtr hwnd;
			// Casts the handle returned by the base Handle() method.
			hwnd = (IntPtr)this.Handle();
			return hwnd;
		}

		public override string GetCaption()
		{
			string caption;
			caption = (string)this.Caption;
			return caption;
		}

		public override void CancelButton()
		{
			// Result 0 is what DialogClosingEvent subscribers receive on cancel; OKButton sends 1.
			this.EndDialog((__Usual)0);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nResult" })]
		public override __Usual EndDialog(params __Usual[] args)
		{
			__Usual result;
			__Usual nResult = default(__Usual);
			// With no argument, nResult stays the default usual, and that is what gets cast to
			// int.
			if (args != null && args.Length > 0)
			{
				nResult = args[0];
			}
			int n = (int)nResult;
			if (eDialogClosingEvent != null)
			{
				// Raised before base.EndDialog, so handlers run while the controls still hold
				// their values.
				eDialogClosingEvent(this, n);
			}
			result = base.EndDialog(nResult);
			return result;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual KeyUp(params __Usual[] args)
		{
			__Usual retVal;
			__Usual oE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			// Only the first argument is passed to the base; any further ones are dropped.
			retVal = base.KeyUp(oE);
			return retVal;
		}

		public virtual _DialogWindow New(int nDialogType, string cCaption, __Array aLabels, __Array aTypes, __Array aDefault, __Array aWidths = null, __Array aElemWidths = null)
		{
			int nLabelX = 0;
			int nYPos = 0;
			int nDlgWidth;
			int nDlgHeight;
			int nTextWdth = 0;
			int nNumElems;
			int r;
			// Pre-incremented on each use, so the first label gets ID 4. IDs 1 and 2 stay free for
			// the OK and Cancel buttons. Each row takes two IDs, one for the label and one for the
			// control.
			int nControlId = 3;
			int nLblWidthTmp = 0;
			int nInlineWidth = 0;
			int nWidthTmp;
			int nTextPos = 0;
			int nCheckWidth;

			Vulcan.VO.FixedText ft = null;
			Vulcan.VO.Point oLblPnt;
			Vulcan.VO.Point oPnt;
			Vulcan.VO.Dimension oDim;
			Vulcan.VO.TextControl oSle = null;
			Vulcan.VO.Font oFont;
			Vulcan.VO.FieldSpec oFS;
			Vulcan.VO.BoundingBox oCanvas;
			Vulcan.VO.PushButton oOkButton;
			Vulcan.VO.PushButton oCancelButton;
			__Array aMaxWidth = null;

			int nInlineDistance = 20;
			int nControlWidth = 80;
			int nControlHeight = 20;
			int nControlSpacing = 10;
			this.Caption = cCaption;

			oFont = new Vulcan.VO.Font(15);
			this.Font = ToUsual(oFont);

			nNumElems = (int)Functions.ALen(aLabels);
			// Every validation failure prints a message with QOut and returns before any control
			// is created. aElemWidths may be shorter than the label list, but not longer.
			if (nNumElems != (int)Functions.ALen(aTypes))
			{
				Functions.QOut("_DialogWindow:New() :: Error! number of labels and types must match.");
				return this;
			}
			else if (!Functions.Empty((__Usual)aDefault) && nNumElems != (int)Functions.ALen(aDefault))
			{
				Functions.QOut("_DialogWindow:New() :: Error! default values must be empty or same length as lables.");
				return this;
			}
			else if (!Functions.Empty((__Usual)aWidths) && nNumElems != (int)Functions.ALen(aWidths))
			{
				Functions.QOut("_DialogWindow:New() :: Error! width values must be empty or same length as lables.");
				return this;
			}
			else if (!Functions.Empty((__Usual)aElemWidths) && nNumElems < (int)Functions.ALen(aElemWidths))
			{
				Functions.QOut("_DialogWindow:New() :: Error! Element width values must be empty or fewer elements than the lables.");
				return this;
			}

			// Type 1 stacks the rows vertically: labels in one column, inputs in a second. Example
			// with 3 rows: height = 3*20 + 3*(20+10) + 30 = 180.
			if (nDialogType == 1)
			{
				nDlgHeight = 3 * nInlineDistance + nNumElems * (nControlHeight + nControlSpacing) + 30;
				nWidthTmp = 0;
				nInlineWidth = 0;
				for (r = 1; r <= nNumElems; r++)
				{
					__Usual cType = aTypes.__GetElement(r - 1);
					if (!(IsType(cType, "N") || IsType(cType, "C") || IsType(cType, "I") || IsType(cType, "P") || IsType(cType, "S") || IsType(cType, "L")))
					{
						Functions.QOut("_DialogWindow:New() :: Error! ElementType : '" + Functions.AsString(cType) + "' not implemented.");
						this.EndDialog((__Usual)0);
						return this;
					}

					if (!Functions.Empty((__Usual)aWidths))
					{
						// Gives the widest input column. For L with no aWidths, nWidthTmp keeps
						// the previous element's value.
						nWidthTmp = (int)aWidths.__GetElement(r - 1);
					}
					else if (IsType(cType, "C") || IsType(cType, "P"))
					{
						nWidthTmp = 140;
					}
					else if (IsType(cType, "N") || IsType(cType, "I") || IsType(cType, "S"))
					{
						nWidthTmp = 45;
					}
					if (nWidthTmp > nInlineWidth)
					{
						nInlineWidth = nWidthTmp;
					}
				}
				nTextWdth = 0;
				for (r = 1; r <= nNumElems; r++)
				{
					// The widest label, measured with SizeText, sets where the input column
					// starts.
					nLblWidthTmp = (int)Functions.IVarGet(__Usual.ToObject(this.SizeText(aLabels.__GetElement(r - 1))), "width");
					if (nLblWidthTmp > nTextWdth)
					{
						nTextWdth = nLblWidthTmp;
					}
				}
				nTextPos = nTextWdth + 10 + nInlineDistance;
				nDlgWidth = 2 * nInlineDistance + 10 + nTextWdth + nInlineWidth;
			}
			else if (nDialogType == 2)
			{
				// Type 2 puts all fields on one line. aMaxWidth holds the left x of each column,
				// and the first column starts at nInlineDistance.
				aMaxWidth = Functions.ArrayCreate((uint)nNumElems);
				aMaxWidth.__SetElement(nInlineDistance, 0);

				// A fixed height of 60+40+30 = 130, whatever the element count.
				nDlgHeight = 3 * nInlineDistance + 40 + 30;
				nDlgWidth = 2 * nInlineDistance;

				for (r = 1; r <= nNumElems; r++)
				{
					__Usual cType = aTypes.__GetElement(r - 1);
					if (!(IsType(cType, "N") || IsType(cType, "C") || IsType(cType, "I") || IsType(cType, "P") || IsType(cType, "S") || IsType(cType, "L")))
					{
						Functions.QOut("_DialogWindow:New() :: Error! ElementType : '" + Functions.AsString(cType) + "' not implemented.");
						this.EndDialog((__Usual)0);
						return this;
					}

					if (!Functions.Empty((__Usual)aWidths))
					{
						nInlineWidth = (int)aWidths.__GetElement(r - 1);
					}
					else if (IsType(cType, "C") || IsType(cType, "P"))
					{
						nInlineWidth = 140;
					}
					else if (IsType(cType, "N") || IsType(cType, "I"))
					{
						nInlineWidth = 45;
					}
					else if (IsType(cType, "S"))
					{
						nInlineWidth = 55;
					}
					nLblWidthTmp = (int)Functions.IVarGet(__Usual.ToObject(this.SizeText(aLabels.__GetElement(r - 1))), "width");
					// Each column takes the wider of its label and its input, plus the spacing.
					nDlgWidth += Math.Max(nLblWidthTmp, nInlineWidth) + nControlSpacing;

					if (r < nNumElems)
					{
						// The next column's x is this column's x plus the same step. Example:
						// labels 50 and 30, inputs 140 and 45, so aMaxWidth = {20, 170}, and
						// nDlgWidth = 40+150+55-10 = 235.
						aMaxWidth.__SetElement(aMaxWidth.__GetElement(r - 1) + (__Usual)(Math.Max(nLblWidthTmp, nInlineWidth) + nControlSpacing), r);
					}
					else
					{
						// The last column has no neighbour, so its trailing spacing is taken off
						// again.
						nDlgWidth -= nControlSpacing;
					}
				}
			}
			else
			{
				Functions.QOut("_DialogWindow:New() :: Error! DialogType : '" + Functions.AsString(nDialogType) + "' not implemented.");
				return this;
			}

			// Enforces a minimum width of 3*80 + 2*20 = 280, so the two centred buttons always
			// fit.
			if (nDlgWidth < 3 * nControlWidth + 2 * nInlineDistance)
			{
				nDlgWidth = 3 * nControlWidth + 2 * nInlineDistance;
			}
			// The window height leaves out the extra 30, but nDlgHeight is still used for
			// positions and for centring.
			this.Size = ToUsual(new Vulcan.VO.Dimension(nDlgWidth, nDlgHeight - 30));
			// The first row's reference y. For 3 rows of type 1 it is 180-20-30 = 130, so labels
			// go at y 110, then 80, then 50.
			nYPos = nDlgHeight - nInlineDistance - 30;
			nLabelX = nInlineDistance;

			for (r = 1; r <= nNumElems; r++)
			{
				__Usual cType = aTypes.__GetElement(r - 1);
				if (nDialogType == 1)
				{
					oLblPnt = new Vulcan.VO.Point(nLabelX, nYPos - 20);
				}
				else
				{
					// In type 2 the label sits above its input in the same column: label at
					// nYPos-20, control at nYPos-40.
					oLblPnt = new Vulcan.VO.Point(aMaxWidth.__GetElement(r - 1), nYPos - 20);
				}

				// Two pixels are added to the measured text width so the label is not clipped.
				nLblWidthTmp = (int)(Functions.IVarGet(__Usual.ToObject(this.SizeText(aLabels.__GetElement(r - 1))), "width") + (__Usual)2);
				ft = new Vulcan.VO.FixedText(ToUsual(this), ++nControlId, ToUsual(oLblPnt), ToUsual(new Vulcan.VO.Dimension(nLblWidthTmp, 20)), aLabels.__GetElement(r - 1));
				ft.Show();

				if (nDialogType == 1)
				{
					oPnt = new Vulcan.VO.Point(nTextPos, nYPos - 20);
				}
				else
				{
					oPnt = new Vulcan.VO.Point(aMaxWidth.__GetElement(r - 1), nYPos - 40);
				}

				if (IsType(cType, "C"))
				{
					if (!Functions.Empty((__Usual)aWidths))
					{
						oSle = new _DialogSingleLineEdit(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(aWidths.__GetElement(r - 1), 20)), ES_AUTOHSCROLL);
					}
					else
					{
						oSle = new _DialogSingleLineEdit(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(140, 20)), ES_AUTOHSCROLL);
					}

					if (!Functions.Empty((__Usual)aElemWidths) && (int)Functions.ALen(aElemWidths) >= r)
					{
						// A FieldSpec of type "C" whose length comes from aElemWidths is attached
						// only when aElemWidths reaches this row.
						oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("C-" + Functions.AsString(r)), "", "", "")), "C", aElemWidths.__GetElement(r - 1));
						oSle.FieldSpec = ToUsual(oFS);
					}
				}
				else if (IsType(cType, "L"))
				{
					if (nDialogType == 1)
					{
						// In type 1 the checkbox covers the label column up to the input column,
						// plus 13. Example: 90 - 20 + 13 = 83.
						nCheckWidth = nTextPos - nLabelX + 13;
					}
					else
					{
						nCheckWidth = nLblWidthTmp + 10 + nInlineDistance + 13;
					}
					oSle = new Vulcan.VO.CheckBox(ToUsual(this), ++nControlId, ToUsual(oLblPnt), ToUsual(new Vulcan.VO.Dimension(nCheckWidth, 20)), aLabels.__GetElement(r - 1), WS_TABSTOP | BS_LEFTTEXT | BS_AUTOCHECKBOX);
					// The checkbox draws its own label text on the left (BS_LEFTTEXT) at the label
					// point, so the separate FixedText is hidden, though it keeps its ID.
					ft.Hide();
				}
				else if (IsType(cType, "P"))
				{
					if (!Functions.Empty((__Usual)aWidths))
					{
						oSle = new _DialogSingleLineEdit(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(aWidths.__GetElement(r - 1), 20)), ES_AUTOHSCROLL | ES_PASSWORD);
					}
					else
					{
						oSle = new _DialogSingleLineEdit(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(140, 20)), ES_AUTOHSCROLL | ES_PASSWORD);
					}

					if (!Functions.Empty((__Usual)aElemWidths) && (int)Functions.ALen(aElemWidths) >= r)
					{
						oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("C-" + Functions.AsString(r)), "", "", "")), "C", aElemWidths.__GetElement(r - 1));
						oSle.FieldSpec = ToUsual(oFS);
					}
				}
				else if (IsType(cType, "N"))
				{
					if (!Functions.Empty((__Usual)aWidths))
					{
						oSle = new _DialogRightSLE(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(aWidths.__GetElement(r - 1), 20)), ES_AUTOHSCROLL);
					}
					else
					{
						oSle = new _DialogRightSLE(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(45, 20)), ES_AUTOHSCROLL);
					}

					if (!Functions.Empty((__Usual)aElemWidths) && (int)Functions.ALen(aElemWidths) >= r)
					{
						if (Functions.UsualType(aElemWidths.__GetElement(r - 1)) == USUAL_ARRAY)
						{
							// A two-element array gives the FieldSpec length and decimals. A plain
							// integer gives the length with 2 decimals. No entry gives 12 and 2.
							// Any other shape stops New with controls already half built.
							if (Functions.ALen((__Array)aElemWidths.__GetElement(r - 1)) != 2)
							{
								Functions.QOut("_DialogWindow:New() :: Error! Array in aElemWidths[" + Functions.AsString(r) + "] has to have 2 elements");
								return this;
							}
							oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + Functions.AsString(r)), "", "", "")), "N", aElemWidths.__GetElement(new int[] { r - 1, 0 }), aElemWidths.__GetElement(new int[] { r - 1, 1 }));
						}
						else if (Functions.UsualType(aElemWidths.__GetElement(r - 1)) == USUAL_LONG)
						{
							oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + Functions.AsString(r)), "", "", "")), "N", aElemWidths.__GetElement(r - 1), 2);
						}
						else
						{
							Functions.QOut("_DialogWindow:New() :: Error! aElemWidths[" + Functions.AsString(r) + "] has to be an array or an int");
							return this;
						}
					}
					else
					{
						oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + Functions.AsString(r)), "", "", "")), "N", 12, 2);
					}
					oSle.FieldSpec = ToUsual(oFS);
				}
				else if (IsType(cType, "I") || IsType(cType, "S"))
				{
					if (!Functions.Empty((__Usual)aWidths))
					{
						oSle = new _DialogRightSLE(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(aWidths.__GetElement(r - 1), 20)), ES_AUTOHSCROLL);
					}
					else
					{
						oSle = new _DialogRightSLE(ToUsual(this), ++nControlId, ToUsual(oPnt), ToUsual(new Vulcan.VO.Dimension(45, 20)), ES_AUTOHSCROLL);
					}

					if (!Functions.Empty((__Usual)aElemWidths) && (int)Functions.ALen(aElemWidths) >= r)
					{
						oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("I-" + Functions.AsString(r)), "", "", "")), "C", aElemWidths.__GetElement(r - 1));
						// The picture is that many "9" characters, matching the FieldSpec length;
						// without aElemWidths both default to 9.
						oFS.Picture = Functions.Pad("", aElemWidths.__GetElement(r - 1), "9");
					}
					else
					{
						oFS = new Vulcan.VO.FieldSpec(ToUsual(new Vulcan.VO.HyperLabel(Functions.String2Symbol("I-" + Functions.AsString(r)), "", "", "")), "C", 9);
						oFS.Picture = "999999999";
					}
					oSle.FieldSpec = ToUsual(oFS);
				}

				// Every input gets a tab stop, and the border and sunken styles are switched off.
				oSle.SetStyle(WS_TABSTOP);
				oSle.SetStyle(WS_BORDER, false);
				oSle.SetStyle(SS_SUNKEN, false);

				if (!Functions.Empty((__Usual)aDefault))
				{
					// aDefault has already been checked to be empty or as long as the labels, so
					// indexing it by row is in range.
					oSle.TextValue = aDefault.__GetElement(r - 1);
				}

				oSle.Show();
				// aElems order is label order. Values and Fields rely on this, and hidden labels
				// are not included.
				Functions.AAdd(aElems, ToUsual(oSle));
				if (nDialogType == 1)
				{
					// Only type 1 moves down a row. In type 2 all rows share one y and differ only
					// by aMaxWidth.
					nYPos -= (nControlHeight + nControlSpacing);
				}
			}

			// The dialog is centred in the owner's CanvasArea only when the owner exposes that
			// access; otherwise the origin is left as it is.
			if (Functions.IsAccess(__Usual.ToObject(Owner), "CANVASAREA"))
			{
				oCanvas = (Vulcan.VO.BoundingBox)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(Owner), "CanvasArea"));
				this.Origin = ToUsual(new Vulcan.VO.Point(oCanvas.Width / (__Usual)2 - (__Usual)(nDlgWidth / 2), oCanvas.Height / (__Usual)2 - (__Usual)(nDlgHeight / 2)));
			}

			// Both buttons sit 5 pixels from the bottom, each 80 wide. With width 280, OK is at x
			// 140-120 = 20 and Cancel at 140+40 = 180.
			oPnt = new Vulcan.VO.Point((__Usual)(nDlgWidth / 2 - nControlWidth * 1.5), nControlSpacing / 2);
			oDim = new Vulcan.VO.Dimension(nControlWidth, nControlHeight);
			oOkButton = new Vulcan.VO.PushButton(ToUsual(this), IDOK, ToUsual(oPnt), ToUsual(oDim), "", WS_TABSTOP | BS_DEFPUSHBUTTON);
			// The button text comes from the language table rather than the empty caption passed
			// to the constructor.
			oOkButton.HyperLabel = ToUsual(new Vulcan.VO.HyperLabel(new __Symbol("OKBUTTON"), Languages.Language.GetLang("LANG_OK"), "", ""));
			oOkButton.Show();

			oPnt = new Vulcan.VO.Point(nDlgWidth / 2 + nControlWidth / 2, nControlSpacing / 2);
			oDim = new Vulcan.VO.Dimension(nControlWidth, nControlHeight);
			oCancelButton = new Vulcan.VO.PushButton(ToUsual(this), IDCANCEL, ToUsual(oPnt), ToUsual(oDim));
			oCancelButton.HyperLabel = ToUsual(new Vulcan.VO.HyperLabel(new __Symbol("CANCELBUTTON"), Languages.Language.GetLang("LANG_CANCEL"), "", ""));
			oCancelButton.SetStyle(WS_TABSTOP);
			oCancelButton.Show();
			return this;
		}

		public override void OKButton()
		{
			this.EndDialog((__Usual)1);
		}

		// Properties 
		public override __Array Values
		{
			get
			{
				__Array aRetVal;
				uint j;
				uint nValues = Functions.ALen(aElems);

				aRetVal = Functions.ArrayCreate(nValues);
				for (j = 1; j <= nValues; j++)
				{
					// Each entry is the control's TextValue with AllTrim applied, so leading and
					// trailing spaces typed by the user are lost.
					aRetVal.__SetElement(Functions.AllTrim((string)Functions.IVarGet(__Usual.ToObject(aElems.__GetElement((int)j - 1)), "TextValue")), (int)j - 1);
				}

				return aRetVal;
			}
			set
			{
				uint i;
				uint nLen = Functions.ALen(value);
				// An array longer than aElems is ignored entirely; a shorter one only fills the
				// first entries.
				if (nLen > Functions.ALen(aElems))
				{
					return;
				}
				for (i = 1; i <= nLen; i++)
				{
					Functions.IVarPut(__Usual.ToObject(aElems.__GetElement((int)i - 1)), "TextValue", Functions.AllTrim((string)value.__GetElement((int)i - 1)));
				}
			}
		}

		private static bool IsType(__Usual cType, string cName)
		{
			// Type codes are matched with the runtime's inexact usual equality rather than C#
			// string equality.
			return __Usual.__InexactEquals(cType, cName);
		}

		private static __Usual ToUsual(object oValue)
		{
			return __Usual.op_Implicit(oValue);
		}
	}
}
