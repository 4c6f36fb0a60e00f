/*
 * Builds and runs a modal dialog whose input controls come from parallel arrays of labels, type
 * codes, defaults and sizes. The constructor passes those arrays to _GetDrawerFromArraySpec. That
 * method checks their lengths, maps each type code to a GUI element and returns a drawer holding
 * the elements. Show draws the controls once through DrawControls, which sizes the form around the
 * drawer's output and adds right-aligned OK and Cancel buttons. OKButton copies each data
 * element's value into Values and ends with result 1, and CancelButton ends with 0. Both go
 * through EndDialog, which raises DialogClosingEvent before the base close.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Desktop.Common.Dialogs.Legacy;

namespace Vo.ProjectLibrary
{
	public class DynamicGUIDialogNew : Vo.Library.ResizableDialog, IVulcanDialog, IVulcanDialogThatDrawControls
	{
		/// <summary>
		/// VO's Init(oParent, nDialogType, cCaption, aLabels, aTypes, aDefault), as the view filter type
		/// dialogs make it through the dialog service: DynamicGUIDialog's, its elements built from the
		/// labels and the parallel type/default arrays (_GetDrawerFromArraySpec); Cancel shown, OK enabled.
		/// </summary>
		public DynamicGUIDialogNew(params Vulcan.__Usual[] args) : base(args[0], __Usual._NIL, true)
		{
			// Turns a missing or non-array argument into an empty array, so optional arrays that
			// are left out pass the length checks as "none given".
			__Array _ArrayArg(int i) => args.Length > i && VulcanRTFuncs.Functions.IsArray(args[i]) ? (__Array)args[i] : new __Array(new __Usual[0]);
			this.Caption = (string)args[2];
			this.lShowCancelButton = true;
			this.lDefaultEnableOkButton = true;
			// Argument positions: 1 is the dialog type, 3 the labels, 4 the types, 5 the defaults,
			// 7 the widths and 8 the character widths; position 6 is not read. If the spec is
			// rejected, oDrawer is null and DrawControls prints a message and draws nothing.
			this.oDrawer = this._GetDrawerFromArraySpec((int)args[1], _ArrayArg(3), _ArrayArg(4), _ArrayArg(5), _ArrayArg(7), _ArrayArg(8));
		}

		/// <summary>
		/// Filled from the drawer's DataGUIElements in DrawControls; OKButton and the read-only
		/// loop walk it in this order.
		/// </summary>
		protected __Array aGUIElements;
		/// <summary>
		/// Holds the collected results only after OKButton; before that it is the array of label
		/// count created in _GetDrawerFromArraySpec.
		/// </summary>
		protected __Array aValues;
		/// <summary>
		/// Passed straight to oDrawer.Draw, so it must be set through ElementAlignment before the
		/// first Show.
		/// </summary>
		protected __Array aElementAlignment;
		protected DynamicGUIDrawer oDrawer;
		/// <summary>
		/// Read by DrawControls to lock every element and disable OK; the local of the same name in
		/// _GetDrawerFromArraySpec is separate and does not change it.
		/// </summary>
		protected bool lReadOnly;
		protected bool lDefaultEnableOkButton;

		protected PushButton oOKPB;
		/// <summary>
		/// Set at the start of DrawControls so that repeated Show calls do not draw the controls
		/// twice.
		/// </summary>
		protected bool lControlsDrawn;

		protected bool lShowCancelButton;

		private EventHandler<int> eDialogClosingEvent;

		virtual public EventHandler<int> DialogClosingEvent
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

		public virtual DynamicGUIDrawer _GetDrawerFromArraySpec(int nDialogType, __Array aLabels, __Array aTypes, __Array aDefault, __Array aWidths, __Array aCharacterWidths)
		{
			/*
			 * aTypes -->   "D" --> GUIElementMultiLine
			 * 			"d" --> GUIElementFixedText with no border
			 * 			"C" --> GUIElementText
			 * 			"CB" --> GUIElementComboBox - the default value must be an array with the items
			 * 			"L" --> GUIElementLogical
			 * 			"N" --> GUIElementNumeric aCharacterWidths[x,1] is the length and aCharacterWidths[x,2] is the number of decimals
			 * 			"I" --> GUIElementNumeric but in integer
			 * 			"P" --> GUIElementDateTimePicker
			 * 			"PW" --> GUIElementPassword
			 *
			 */

			Dimension oDim = null;
			GUIElement udElements = null;
			DynamicGUIDrawer oReturnDrawer;
			__Array aElements = new __Array(new __Usual[0]);
			string cDataType;
			uint i;
			uint nNoObject;
			uint nNoDefault;
			uint nNoWidths;
			uint nNoChWidths;


			// Labels set the element count; the other arrays may be shorter, and positions past
			// their end count as "no value".
			nNoObject = VulcanRTFuncs.Functions.ALen(aLabels);
			nNoDefault = VulcanRTFuncs.Functions.ALen(aDefault);
			nNoWidths = VulcanRTFuncs.Functions.ALen(aWidths);
			nNoChWidths = VulcanRTFuncs.Functions.ALen(aCharacterWidths);

			aValues = VulcanRTFuncs.Functions.ArrayCreate(nNoObject);

			// Each failed check prints a message and returns null instead of a partial drawer; for
			// example 3 labels with 2 types, or 4 defaults for 3 labels, are rejected.
			if (nNoObject != VulcanRTFuncs.Functions.ALen(aTypes))
			{
				VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! number of labels and types must match.");

				return null;
			}
			else if (nNoDefault > nNoObject)
			{
				VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! default values must be empty or fewer elements than the lables.");
				return null;
			}
			else if (nNoWidths > nNoObject)
			{
				VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! width values must be empty or fewer elements than the lables.");
				return null;
			}
			else if (nNoChWidths > nNoObject)
			{
				VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Element character width values must be empty or fewer elements than the lables.");
				return null;
			}

			oReturnDrawer = new DynamicGUIDrawer();
			for (i = 1; i <= nNoObject; i++)
			{
				int nPos = (int)i - 1;

				cDataType = (string)aTypes.__GetElement(nPos);


				// For every type except the two text-block types, a non-empty width gives a fixed
				// 20-high size, e.g. width 150 becomes 150 by 20; otherwise the element sizes
				// itself.
				if (cDataType != "D" && cDataType != "d")
				{
					if (nNoWidths >= i && !VulcanRTFuncs.Functions.Empty(aWidths.__GetElement(nPos)))
					{
						oDim = new Dimension(aWidths.__GetElement(nPos), (__Usual)20);
					}
					else
					{
						oDim = null;
					}
				}

				// Per element: lReadOnly here decides whether the default is copied into
				// DefaultVal, lUseForPopup whether the label is drawn beside it, and lHandleBlock
				// whether it gets the owner alignment in display-only dialogs.
				bool lReadOnly;
				bool lUseForPopup;
				bool lHandleBlock;
				lReadOnly = true;
				lUseForPopup = true;
				lHandleBlock = false;


				if (cDataType == "C" || cDataType == "PW")
				{
					if (cDataType == "C")
					{
						udElements = new GUIElementText(new __Usual(oDim));
					}
					else
					{
						udElements = new GUIElementPassword(new __Usual(oDim));
					}

					// A character width becomes the length of a character FieldSpec, limiting how
					// much the text or password box holds.
					if (nNoChWidths >= i && !VulcanRTFuncs.Functions.Empty(aCharacterWidths.__GetElement(nPos)))
					{
						udElements.FieldSpec = new FieldSpec(new __Usual(new HyperLabel((__Usual)new __Symbol("TEXTFIELD"), (__Usual)"", (__Usual)"", (__Usual)"")), (__Usual)"C", aCharacterWidths.__GetElement(nPos));
					}
					lHandleBlock = true;
				}
				else if (cDataType == "l" || cDataType == "L")
				{
					udElements = new GUIElementLogical();
				}
				else
				{
					if (cDataType == "N")
					{
						FieldSpec fieldSpec;

						// A two-element array gives length and decimals, e.g. {8,3} gives 8 and 3;
						// a plain number gives that length with 2 decimals; nothing gives 12 and
						// 2. Each spec is labelled "N-" plus the 1-based position, e.g. N-3.
						if (nNoChWidths >= i)
						{
							// Type code 5 is the case whose value is then cast to an array; code 1
							// is passed on as a single length.
							if (VulcanRTFuncs.Functions.UsualType(aCharacterWidths.__GetElement(nPos)) == 5u)
							{
								if (VulcanRTFuncs.Functions.ALen((__Array)aCharacterWidths.__GetElement(nPos)) != 2u)
								{
									VulcanRTFuncs.Functions.QOut((__Usual)("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Array in aCharacterWidths[" + VulcanRTFuncs.Functions.AsString((__Usual)i) + "] has to have 2 elements"));
									return null;
								}
								fieldSpec = new FieldSpec(new __Usual(new HyperLabel((__Usual)VulcanRTFuncs.Functions.String2Symbol("N-" + VulcanRTFuncs.Functions.AsString((__Usual)i)), (__Usual)"", (__Usual)"", (__Usual)"")), (__Usual)"N", aCharacterWidths.__GetElement(new int[] { nPos, 0 }), aCharacterWidths.__GetElement(new int[] { nPos, 1 }));
							}
							else if (VulcanRTFuncs.Functions.UsualType(aCharacterWidths.__GetElement(nPos)) == 1u)
							{
								fieldSpec = new FieldSpec(new __Usual(new HyperLabel((__Usual)VulcanRTFuncs.Functions.String2Symbol("N-" + VulcanRTFuncs.Functions.AsString((__Usual)i)), (__Usual)"", (__Usual)"", (__Usual)"")), (__Usual)"N", aCharacterWidths.__GetElement(nPos), (__Usual)2);
							}
							else
							{
								VulcanRTFuncs.Functions.QOut((__Usual)("DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! aCharacterWidths[" + VulcanRTFuncs.Functions.AsString((__Usual)i) + "] has to be an array or an int"));
								return null;
							}
						}
						else
						{
							fieldSpec = new FieldSpec(new __Usual(new HyperLabel((__Usual)VulcanRTFuncs.Functions.String2Symbol("N-" + VulcanRTFuncs.Functions.AsString((__Usual)i)), (__Usual)"", (__Usual)"", (__Usual)"")), (__Usual)"N", (__Usual)12, (__Usual)2);
						}

						udElements = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new __Usual(fieldSpec), new __Usual(oDim));
					}
					else if (cDataType == "I")
					{
						// An integer field without a given width defaults to 45 by 20.
						if (VulcanRTFuncs.Functions.Empty(new __Usual(oDim)))
						{
							oDim = new Dimension((__Usual)45, (__Usual)20);
						}
						udElements = new GUIElementNumeric((__Usual)9, (__Usual)0, new __Usual((object)null), new __Usual(oDim), (__Usual)"");
					}
					else if (cDataType == "P")
					{
						udElements = new GUIElementDateTimePicker();
					}
					else if (cDataType == "d")
					{
						// For "d" a size must be a {width, height} array, e.g. {200, 40}; an empty
						// entry lets the fixed text size itself.
						if (nNoWidths >= i)
						{
							if (!VulcanRTFuncs.Functions.Empty(aWidths.__GetElement(nPos)) && !VulcanRTFuncs.Functions.IsArray(aWidths.__GetElement(nPos)))
							{
								VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
								return null;
							}
							if (!VulcanRTFuncs.Functions.Empty(aWidths.__GetElement(nPos)))
							{
								oDim = new Dimension(aWidths.__GetElement(new int[] { nPos, 0 }), aWidths.__GetElement(new int[] { nPos, 1 }));
							}
							else
							{
								oDim = null;
							}
						}
						else
						{
							oDim = null;
						}

						// The label itself becomes the displayed text, so no separate label is
						// drawn beside it.
						udElements = new GUIElementFixedText(aLabels.__GetElement(nPos), new __Usual(oDim));
						lUseForPopup = false;
					}
					else if (cDataType == "CB")
					{
						// The combo box takes its items from the default slot, so that slot is
						// required and is not used as a starting value.
						if (nNoDefault < i || !VulcanRTFuncs.Functions.IsArray(aDefault.__GetElement(nPos)))
						{
							VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error - default value to type 'CB' bust be given and be of type array");
							return null;
						}

						udElements = new GUIElementComboBox(aDefault.__GetElement(nPos), (__Usual)4, new __Usual(oDim));
						// Clearing the flag keeps the item array out of DefaultVal further down.
						lReadOnly = false;
						lHandleBlock = true;
					}
					else if (cDataType == "D")
					{
						if (nNoWidths >= i)
						{
							if (!VulcanRTFuncs.Functions.Empty(aWidths.__GetElement(nPos)) && !VulcanRTFuncs.Functions.IsArray(aWidths.__GetElement(nPos)))
							{
								VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
								return null;
							}
							if (!VulcanRTFuncs.Functions.Empty(aWidths.__GetElement(nPos)))
							{
								// The whole width entry is passed through as the multi-line size.
								udElements = new GUIElementMultiLine(aWidths.__GetElement(nPos), (__Usual)2);
							}
							else
							{
								udElements = new GUIElementMultiLine(__Usual._NIL, (__Usual)2);
							}
						}
						else
						{
							udElements = new GUIElementMultiLine(__Usual._NIL, (__Usual)2);
						}
					}
					else
					{
						global::Library.Functions.DebugOutput(new __Usual[] { (__Usual)"ERROR: Type not supported" });
						continue;
					}
				}

				// Only applies when a default exists at this position; elements past the end of
				// aDefault keep their own empty value.
				if (lReadOnly && nNoDefault >= i)
				{
					udElements.DefaultVal = aDefault.__GetElement(nPos);
				}

				// nDialogType == 1 this dialog is display only
				// nDialogType <> 1 is data retrival
				if (nDialogType == 1)
				{
					// Display-only mode: each element is added to the drawer directly, with its
					// label when one is used.
					if (lHandleBlock)
					{
						udElements.OwnerAlignment = (__Usual)1152u;
					}

					if (lUseForPopup)
					{
						oReturnDrawer.Add(aLabels.__GetElement(nPos), new __Usual(udElements));
					}
					else
					{
						oReturnDrawer.Add(new __Usual(udElements));
					}
				}
				else
				{
					// Data mode: each label becomes its own fixed-text element placed before its
					// control in aElements.
					if (lUseForPopup)
					{
						VulcanRTFuncs.Functions.AAdd(aElements, new __Usual(new GUIElementFixedText(aLabels.__GetElement(nPos))));
					}

					VulcanRTFuncs.Functions.AAdd(aElements, new __Usual(udElements));
				}
			}

			// The collected elements reach the drawer only for type 2; for any type other than 1
			// or 2 the drawer is returned empty.
			if (nDialogType == 2)
			{
				oReturnDrawer.Add((__Usual)aElements);
			}
			return oReturnDrawer;
		}

		public virtual void Focus()
		{
			this.SetFocus();
		}

		public virtual unsafe IntPtr GetHandle()
		{
			return (IntPtr)this.Handle();
		}

		public virtual string GetCaption()
		{
			return (string)this.Caption;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual CancelButton(params __Usual[] args)
		{
			// Result 0 is what DialogClosingEvent handlers and the base close see for a cancel.
			this.EndDialog((__Usual)0);

			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nResult" })]
		public override __Usual EndDialog(params __Usual[] args)
		{
			__Usual uRes;
			__Usual nResult = default(__Usual);
			int nNumRes;

			if (args != null && args.Length > 0)
			{
				nResult = args[0];
			}

			// With no argument the default usual is cast, and that value is what the handlers
			// receive.
			nNumRes = (int)nResult;

			if (eDialogClosingEvent != null)
			{
				// Handlers run before the base close, while the controls still exist.
				eDialogClosingEvent(this, nNumRes);
			}

			uRes = base.EndDialog(nResult);

			return uRes;
		}


		public virtual void DrawControls()
		{
			BoundingBox oBlc;
			int nFrameWidth;
			int nFrameHeight;
			uint i;
			uint dwLength;
			GUIElement oElem;
			PushButton pushBut;
			uint dwNoTXT;
			int nWidth;
			int nItem;
			int nBorder;

			nBorder = 15;

			// Covers a spec that _GetDrawerFromArraySpec rejected; lControlsDrawn stays false, so
			// the next Show tries again.
			if (VulcanRTFuncs.Functions.Empty(new __Usual(oDrawer)))
			{
				VulcanRTFuncs.Functions.QOut((__Usual)"DynamicGUIDialog:Show() Drawer empty - unable to draw");
				return;
			}
			lControlsDrawn = true;

			// Setting a known size first lets the frame overhead be measured as outer size minus
			// canvas size, in nFrameWidth and nFrameHeight; the final size adds these back so the
			// canvas, not the frame, gets the computed room.
			this.Size = new __Usual(new Dimension((__Usual)100, (__Usual)100));
			nFrameWidth = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Width") - VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"));
			nFrameHeight = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Height") - VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"));

			// determine minimum width :
			dwNoTXT = oDrawer.GetCalculatedWidth(this);
			// The form is at least 180 wide plus a border of 15 on each side and the frame
			// overhead; for example a computed width of 120 becomes 180 + 30 + nFrameWidth.
			nWidth = (int)VulcanRTFuncs.Functions.Max((__Usual)dwNoTXT, (__Usual)180);  // Minimum width
			nWidth += 2 * nBorder + nFrameWidth;

			// Only the width is fixed here, so the drawer lays out against the final canvas width;
			// the height is set after drawing.
			this.Size = new __Usual(new Dimension((__Usual)nWidth, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Size), "Height")));

			// Drawing starts at nBorder from the left and nBorder inside the canvas top.
			oBlc = oDrawer.Draw(new __Usual(this), new __Usual(new Point((__Usual)nBorder, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Top") - (__Usual)nBorder)), (__Usual)1, (__Usual)aElementAlignment);
			aGUIElements = oDrawer.DataGUIElements;

			// Buttons are 80 wide and right-aligned; e.g. a canvas 300 wide puts Cancel at 205
			// and, after the 100 step, OK at 105.
			nItem = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - (__Usual)80 - (__Usual)nBorder);

			if (lShowCancelButton)
			{
				pushBut = new PushButton(new __Usual(this), (__Usual)2, new __Usual(new Point((__Usual)nItem, oBlc.Bottom - (__Usual)20 - (__Usual)nBorder)), new __Usual(new Dimension((__Usual)80, (__Usual)20)), (__Usual)"", (__Usual)0x10000u);
				pushBut.HyperLabel = new __Usual(new HyperLabel((__Usual)new __Symbol("CANCELBUTTON"), (__Usual)Languages.Language.GetLang("LANG_CANCEL"), (__Usual)"", (__Usual)""));
				pushBut.OwnerAlignment = (__Usual)16512u;
				pushBut.Show();
				// Without Cancel, OK takes the rightmost slot.
				nItem -= 100;
			}

			oOKPB = new PushButton(new __Usual(this), (__Usual)1, new __Usual(new Point((__Usual)nItem, oBlc.Bottom - (__Usual)20 - (__Usual)nBorder)), new __Usual(new Dimension((__Usual)80, (__Usual)20)), (__Usual)"", (__Usual)0x10001);
			oOKPB.HyperLabel = new __Usual(new HyperLabel((__Usual)new __Symbol("OKBUTTON"), (__Usual)Languages.Language.GetLang("LANG_OK"), (__Usual)"", (__Usual)""));
			oOKPB.OwnerAlignment = (__Usual)16512u;

			// OK stays disabled both for a read-only dialog and when default enabling is turned
			// off.
			if (lReadOnly || !lDefaultEnableOkButton)
			{
				oOKPB.Disable();
			}

			oOKPB.Show();

			// The final height is the drawn block plus both borders, 30 more and the frame
			// overhead; e.g. a block 200 high with frame height 30 gives 200 + 30 + 30 + 30 = 290.
			this.Size = new __Usual(new Dimension((__Usual)nWidth, oBlc.Height + (__Usual)(2 * nBorder) + (__Usual)30 + (__Usual)nFrameHeight));

			dwLength = VulcanRTFuncs.Functions.ALen(aGUIElements);

			// Every element gets the dialog's read-only state, and the loop stops at the first
			// editable element that has a control, which takes the focus.
			for (i = 1; i <= dwLength; i++)
			{
				oElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)i - 1));
				oElem.SetReadOnly(lReadOnly);

				if (!oElem.IsReadOnly)
				{
					Control oWnd;

					oWnd = oElem.Control;

					if (!VulcanRTFuncs.Functions.Empty(new __Usual(oWnd)))
					{
						oWnd.SetFocus();
						break;
					}
				}
			}
		}


		public virtual DrawerProperties DrawerProperties
		{
			set
			{
				oDrawer.DrawerProperties = value;
			}
		}


		public virtual __Array ElementAlignment
		{
			set
			{
				aElementAlignment = value;
			}
		}


		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual OKButton(params __Usual[] args)
		{
			uint i;
			uint dwLength;
			__Array aTemp;
			GUIElement oElem;

			aTemp = new __Array(new __Usual[0]);
			// Values follow aGUIElements order, one per data element, with no labels.
			dwLength = VulcanRTFuncs.Functions.ALen(aGUIElements);
			for (i = 1; i <= dwLength; i++)
			{
				oElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)i - 1));
				VulcanRTFuncs.Functions.AAdd(aTemp, oElem.Value);
			}
			// Stored before EndDialog so that closing-event handlers can already read Values.
			aValues = aTemp;
			this.EndDialog((__Usual)1);

			return __Usual._NIL;
		}

		public virtual void SetReadOnly(bool l)
		{
			lReadOnly = l;
		}


		[Vulcan.Internal.ClipperCallingConvention(new string[] { "kShowState" })]
		public override __Usual Show(params __Usual[] args)
		{
			__Usual uRes;
			__Usual kShowState = default(__Usual);

			if (args != null && args.Length > 0)
			{
				kShowState = args[0];
			}

			// The first Show builds the controls, so ElementAlignment, DrawerProperties and
			// SetReadOnly must be called before it.
			if (!lControlsDrawn)
			{
				this.DrawControls();
			}
			// An empty show state is replaced with 3 before it is passed to the base Show.
			if (VulcanRTFuncs.Functions.Empty(kShowState))
			{
				kShowState = (__Usual)3;
			}

			uRes = base.Show(kShowState);

			return uRes;
		}


		// This Property is an access for this variable : aValues
		public virtual __Array Values
		{
			// Returns the results gathered by OKButton; after a cancel it still holds the array
			// created while building the drawer.
			get
			{
				return aValues;
			}
		}
	}
}
