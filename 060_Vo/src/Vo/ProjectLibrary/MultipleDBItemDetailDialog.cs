/*
 * Base dialog for editing either one record or several records together. Subclasses draw their
 * rows through the _Add* helpers. Each helper puts a label, an optional tick box and a control
 * into the drawer, and records a binding entry in aGUIElementBindings. _PostDrawControls then
 * links each tick box to the controls it governs and builds the element collection that
 * ButtonClick uses to route clicks. LoadMultiple stores the items, and _FillCommonData shows only
 * the values that match across all of them. Save copies each ticked field's control value into
 * every item and then saves the items one by one.
 */
using System.Runtime.InteropServices;



using Vo.Library;

using Vulcan;

using Vulcan.VO;

using Vulcan.Internal;





using Torvoza.Galtenix.Classes;


using static VulcanRTFuncs.Functions;

using LibFunctions = global::Library.Functions;

using Language = Languages.Language;



namespace Vo.ProjectLibrary

{
	/// <summary>
	/// Subclasses supply the rows by overriding _DrawControls, or _DrawControlsOnLoad when drawing
	/// is deferred until Load or LoadMultiple.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]

	public abstract class MultipleDBItemDetailDialog : DBItemDetailWindow

	{
		/// <summary>
		/// VO's Init(oOwner, oProject, lWithCheckBoxes, lAddOkCancelButtons), the part every multiple detail dialog
		/// shares (RoomTabWindow's single and multiple RoomCoreDialog pages): one item, or several edited together
		/// with a tick box per field; OK and Cancel buttons where asked (_PostDrawControls); the subclass's fields
		/// are drawn here (_DrawControls), and LoadMultiple fills in what the items have in common. A dialog that
		/// draws on Load (lUseLoadForDraw) picks the single or the multiple layout there, by how it is loaded.
		/// </summary>
		public MultipleDBItemDetailDialog(params Vulcan.__Usual[] args) : this(false, args)
		{
		}

		protected MultipleDBItemDetailDialog(bool lUseLoadForDraw, params Vulcan.__Usual[] args) : base(args)
		{
			// Stored before anything else, because Load and LoadMultiple read it later to decide
			// whether they must draw the controls themselves.
			this.lUseLoadForDraw = lUseLoadForDraw;
			aItems = new __Array(new __Usual[0]);
			aGUIElementBindings = new __Array(new __Usual[0]);
			// A flag counts only if that argument is present and is a logic value. For example,
			// args {owner, project, true} gives lWithCheckBoxes true and lAddOkCancelButtons
			// false.
			lWithCheckBoxes = args.Length > 2 && IsLogic(args[2]) && (bool)args[2];
			lAddOkCancelButtons = args.Length > 3 && IsLogic(args[3]) && (bool)args[3];
			lFillCommonData = true;
			// _DrawControls is virtual and is called from this constructor, so a subclass override
			// runs before the subclass constructor body and sees only fields that are already set.
			if (!lUseLoadForDraw)
				this._DrawControls();
		}


		/// <summary>
		/// Items currently being edited. LoadMultiple replaces the array, and Save writes into and
		/// saves every entry.
		/// </summary>
		protected __Array aItems;

		/// <summary>
		/// One entry per bound control: {tick box or NIL, element, control property, item property}
		/// for 4 slots, or {tick box or NIL, element, control property, item method base,
		/// parameter} for 5 slots. _FillCommonData and Save choose their access path by this
		/// length.
		/// </summary>
		protected __Array aGUIElementBindings;

		/// <summary>
		/// Chooses between the multi-edit layout with a tick box per row and the single-edit layout
		/// bound straight to oContainer. Load and LoadMultiple overwrite it when lUseLoadForDraw is
		/// set.
		/// </summary>
		protected bool lWithCheckBoxes;

		protected bool lAddOkCancelButtons;

		/// <summary>
		/// Built in _PostDrawControls. ButtonClick and LoadMultiple (without lUseLoadForDraw) read
		/// it, so drawing must be finished before either of them runs.
		/// </summary>
		protected GUIElementCollection oGUIElementCollection;

		protected bool lUseLoadForDraw;

		/// <summary>
		/// When true, QueryClose lets the dialog close without asking the base class.
		/// </summary>
		protected bool lIgnoreQueryClose;

		/// <summary>
		/// Lets a subclass skip _FillCommonData in LoadMultiple; the constructor sets it true.
		/// </summary>
		protected bool lFillCommonData;

		/// <summary>
		/// Decides whether the tick box is slot 0 or slot 1 of a drawn row. _PostDrawControls and
		/// LoadMultiple look for it in the same slot.
		/// </summary>
		protected bool lCheckBoxBeforeLabel;

		

		/// <summary>
		/// Registers a binding without drawing anything, for controls a subclass has already placed
		/// in a row. The tick box passed in decides whether Save writes the value.
		/// </summary>
		public virtual void _AddOnlyToBindings(GUIElementLogical oL, GUIElement oGE, __Symbol sControlProperty,

			__Symbol sItemProperty)

		{

			// Only the multi-edit path is handled; in single-edit mode nothing is recorded or
			// bound.
			if (lWithCheckBoxes)

			{

				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));

				// The container may not exist yet while drawing; the binding entry is still
				// recorded so that the multi-edit fill and save can find the element.
				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);

				}

			}

			else

			{

				LibFunctions.DebugOutput("WARNING: Not implemented to be used without checkboxes");

			}

		}

		

		public virtual __Array Items

		{

			get

			{

				return aItems;

			}

		}

		

		/// <summary>
		/// Convenience overload that passes 0 as the label alignment.
		/// </summary>
		public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE,

			__Symbol sControlProperty, __Symbol sItemProperty)

		{

			this._AddControl(oDrawer, cLabel, oGE, sControlProperty, sItemProperty, 0);

		}

		

		/// <summary>
		/// Draws a label, a tick box and an editable control in one row, and records the binding so
		/// multi-edit can fill the control and write it back when ticked.
		/// </summary>
		public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE,

			__Symbol sControlProperty, __Symbol sItemProperty, __Usual oLabelOwnerAlignment)

		{

			GUIElementLogical oL;

			GUIElement oStaticText;

			

			oStaticText = new GUIElementFixedText(cLabel);

			oStaticText.OwnerAlignment = oLabelOwnerAlignment;

			

			if (lWithCheckBoxes)

			{

				oL = new GUIElementLogical();

				oL.OwnerAlignment = oLabelOwnerAlignment;

				// Row order is tick box, label, control, or label, tick box, control.
				// _PostDrawControls depends on this order when it attaches children.
				if (lCheckBoxBeforeLabel)

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE) }) });

				}

				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));

				

				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);

				}

			}

			else

			{

				// Single-edit rows are bound directly through oContainer, so this branch expects
				// oContainer to be set already.
				oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);

			}

		}

		

		/// <summary>
		/// Read-only row whose value comes from the item through a method rather than a property.
		/// The 5-slot binding makes _FillCommonData call "get" plus cItemMethodBase with uParam.
		/// </summary>
		public virtual void _AddReadOnlyControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel,

			GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam,

			__Usual oLabelOwnerAlignment)

		{

			GUIElementFixedText oL;

			GUIElement oStaticText;

			

			oStaticText = new GUIElementFixedText(cLabel);

			oStaticText.OwnerAlignment = oLabelOwnerAlignment;

			

			if (lWithCheckBoxes)

			{

				// An empty 13 by 20 text takes the tick box's place so the row lines up with
				// editable rows. It is not a GUIElementLogical, so neither _PostDrawControls nor
				// LoadMultiple treats it as a tick box.
				oL = new GUIElementFixedText("", new Dimension(13, 20));

				oL.OwnerAlignment = oLabelOwnerAlignment;

				if (lCheckBoxBeforeLabel)

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE) }) });

				}

				oGE.SetReadOnly(true);

				// Slot 0 is NIL, so Save never writes this binding back, while _FillCommonData
				// still shows the common value.
				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit((object)null), __Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam }));

				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bindMethodReadOnly(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);

				}

			}

			else

			{

				// The element drawn here is whatever bindMethodReadOnly returns, not oGE itself.
				oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), oContainer.bindMethodReadOnly(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam) }) });

			}

		}

		

		/// <summary>
		/// Like _AddControl, but returns the tick box so the caller can use it further; in
		/// single-edit mode it returns null. When the tick box does not come first, the label goes
		/// to the drawer as a plain string.
		/// </summary>
		public virtual GUIElementLogical _AddControl2(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE,

			__Symbol sControlProperty, __Symbol sItemProperty)

		{

			GUIElementLogical oL;

			if (lWithCheckBoxes)

			{

				oL = new GUIElementLogical();

				if (lCheckBoxBeforeLabel)

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(new GUIElementFixedText(cLabel)), __Usual.op_Implicit(oGE) }) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { cLabel, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE) }) });

				}

				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));

				

				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);

				}

				return oL;

			}

			else

			{

				// The element drawn is the value returned by oContainer.bind, and oContainer must
				// already be set here.
				oDrawer.Add(new __Usual[] { cLabel, oContainer.bind(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty) });

				return null;

			}

		}

		

		public virtual void _AddControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel,

			GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam)

		{

			// Convenience overload that passes 0 as the label alignment.
			this._AddControlBindMethod(oDrawer, cLabel, oGE, sControlProperty, cItemMethodBase, uParam, 0);

		}

		

		/// <summary>
		/// Editable row read and written through item methods. The 5-slot binding makes Save call
		/// "set" plus cItemMethodBase with uParam and the new value.
		/// </summary>
		public virtual void _AddControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel,

			GUIElement oGE, __Symbol sControlProperty, string cItemMethodBase, __Usual uParam,

			__Usual oLabelOwnerAlignment)

		{

			GUIElementLogical oL;

			GUIElement oStaticText;

			

			oStaticText = new GUIElementFixedText(cLabel);

			oStaticText.OwnerAlignment = oLabelOwnerAlignment;

			

			if (lWithCheckBoxes)

			{

				oL = new GUIElementLogical();

				oL.OwnerAlignment = oLabelOwnerAlignment;

				if (lCheckBoxBeforeLabel)

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE) }) });

				}

				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam }));

				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bindMethod(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);

				}

			}

			else

			{

				oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				oContainer.bindMethod(__Usual.op_Implicit(oGE), sControlProperty, cItemMethodBase, uParam);

			}

		}

		

		/// <summary>
		/// Places several controls behind one label. In multi-edit mode they all share a single
		/// tick box, so ticking it writes every one of them on Save. The three arrays are read in
		/// step, one entry per control, and must be the same length.
		/// </summary>
		public virtual void _AddControlsFromArray(DynamicGUIDrawer oDrawer, string cLabel,

			__Array aGUIElements, __Array aControlProperties, __Array aItemProperties)

		{

			GUIElementLogical oL = null;

			if (lWithCheckBoxes)

			{

				oL = new GUIElementLogical();

			}

			for (uint n = 1; n <= ALen(aGUIElements); n++)

			{

				if (lWithCheckBoxes)

				{

					AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit(oL), aGUIElements.__GetElement((int)n - 1), aControlProperties.__GetElement((int)n - 1), aItemProperties.__GetElement((int)n - 1) }));

				}

				// Binding happens in both modes whenever a container exists; without one, only the
				// single-edit case is reported, since multi-edit still has its binding entries.
				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bind(aGUIElements.__GetElement((int)n - 1), aControlProperties.__GetElement((int)n - 1), aItemProperties.__GetElement((int)n - 1));

				}

				else if (!lWithCheckBoxes)

				{

					LibFunctions.DebugOutput("ERROR: Adding for single edit, but no container set!");

				}

			}

			

			if (lWithCheckBoxes)

			{

				if (lCheckBoxBeforeLabel)

				{

					// The tick box and label are merged in front of the controls to form one row,
					// matching the order used by the other helpers.
					oDrawer.Add(new __Usual[] { LibFunctions.ArrayMerge(new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(new GUIElementFixedText(cLabel)) }), aGUIElements) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { cLabel, LibFunctions.ArrayMerge(new __Array(new __Usual[] { __Usual.op_Implicit(oL) }), aGUIElements) });

				}

			}

			else

			{

				oDrawer.Add(new __Usual[] { cLabel, aGUIElements });

			}

		}

		

		public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE,

			__Symbol sControlProperty, __Symbol sItemProperty)

		{

			// Convenience overload that passes 0 as the label alignment.
			this._AddReadOnlyControl(oDrawer, cLabel, oGE, sControlProperty, sItemProperty, 0);

		}

		

		/// <summary>
		/// Read-only row bound to an item property. It mirrors _AddReadOnlyControlBindMethod but
		/// uses bindOnlyRead and a 4-slot binding.
		/// </summary>
		public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oGE,

			__Symbol sControlProperty, __Symbol sItemProperty, __Usual oLabelOwnerAlignment)

		{

			GUIElementFixedText oL;

			GUIElement oStaticText;

			

			oStaticText = new GUIElementFixedText(cLabel);

			oStaticText.OwnerAlignment = oLabelOwnerAlignment;

			

			if (lWithCheckBoxes)

			{

				oL = new GUIElementFixedText("", new Dimension(13, 20));

				oL.OwnerAlignment = oLabelOwnerAlignment;

				if (lCheckBoxBeforeLabel)

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oL), __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oGE) }) });

				}

				else

				{

					oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), __Usual.op_Implicit(oL), __Usual.op_Implicit(oGE) }) });

				}

				oGE.SetReadOnly(true);

				// A NIL tick box slot keeps Save from writing this read-only value back.
				AAdd(aGUIElementBindings, new __Array(new __Usual[] { __Usual.op_Implicit((object)null), __Usual.op_Implicit(oGE), sControlProperty, sItemProperty }));

				if (!Empty(__Usual.op_Implicit(oContainer)))

				{

					oContainer.bindOnlyRead(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty);

				}

			}

			else

			{

				oDrawer.Add(new __Usual[] { new __Array(new __Usual[] { __Usual.op_Implicit(oStaticText), oContainer.bindOnlyRead(__Usual.op_Implicit(oGE), sControlProperty, sItemProperty) }) });

			}

		}

		

		/// <summary>
		/// Empty hook; subclasses override it to add their rows, normally ending with
		/// _PostDrawControls.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]

		public virtual void _DrawControls(params __Usual[] uParams)

		{

		}

		

		/// <summary>
		/// Hook for deferred drawing. Load passes the single item, and LoadMultiple passes all
		/// items. By default it ignores them and draws the usual rows.
		/// </summary>
		public virtual void _DrawControlsOnLoad(__Array aDrawForItems)

		{

			this._DrawControls();

		}

		

		[ClipperCallingConvention(new string[] { })]

		public virtual void Cancel(params __Usual[] uParams)

		{

			// Closes with result 0, while OK closes with 1.
			this.EndDialog(0);

		}

		

		/// <summary>
		/// Shows in the controls the values that all given items share. Example with three items
		/// and a Name binding: values "A","A","B" leave the control untouched, while "X","X","X"
		/// write "X" into it.
		/// </summary>
		public virtual void _FillCommonData(__Array aItems)

		{

			uint n, t, nItems, nLeft;

			DBItem oItem;

			__Usual uValue, uOriginalValue;

			__Array aElements;

			GUIElement oGE;

			__Symbol uSymbol;

			__Symbol sItemSymbol = default(__Symbol);

			bool lDiffers;

			// Without a container nothing is reset or filled; only a debug message is written.
			if (Empty(__Usual.op_Implicit(oContainer)))

			{

				LibFunctions.DebugOutput("ERROR: In order to use fill - you must set a container fist");

			}

			else

			{

				t = ALen(aGUIElementBindings);

				// Every tick box is cleared first, so no field is marked for saving until the user
				// ticks it.
				for (uint i = 1; i <= t; i++)

				{

					if (IsInstanceOfUsual(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 0 }), "GUIELEMENTLOGICAL"))

					{

						GUIElementLogical oL = (GUIElementLogical)__Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 0 }));

						oL.Control.Value = false;

						oL.EnableDisableChildren();

					}

				}

				if (Empty(aItems))

				{

					oContainer.Item = null;

					return;

				}

				nItems = ALen(aItems);

				// A single item is loaded through the container binding and skips the comparison
				// below.
				if (nItems == 1)

				{

					oContainer.Item = (DBRecord)__Usual.ToObject(aItems.__GetElement(0));

					return;

				}

				LibFunctions.ShowWaitCursor();

				aElements = new __Array(new __Usual[0]);

				oItem = (DBItem)__Usual.ToObject(aItems.__GetElement(0));

				// Reads each binding's value from the first item, through "get" plus the method
				// base and parameter for 5-slot entries, or the named property otherwise.
				for (uint i = 1; i <= t; i++)

				{

					if (ALen((__Array)aGUIElementBindings.__GetElement((int)i - 1)) == 5)

					{

						uValue = Send(__Usual.op_Implicit(oItem), String2Symbol((string)((__Usual)"get" + aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 3 }))), aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 4 }));

					}

					else

					{

						sItemSymbol = (__Symbol)aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 3 });

						uValue = IVarGet(oItem, (string)sItemSymbol);

					}

					// Empty values are dropped here, so their controls are never written by this
					// method.
					if (!Empty(uValue))

					{

						oGE = (GUIElement)__Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 1 }));

						uSymbol = (__Symbol)aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 2 });

						if (ALen((__Array)aGUIElementBindings.__GetElement((int)i - 1)) == 5)

						{

							AAdd(aElements, new __Array(new __Usual[] { uValue, __Usual.op_Implicit(oGE), uSymbol, aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 3 }), aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 4 }) }));

						}

						else

						{

							// sItemSymbol was set in the else branch above for this same binding,
							// because a 4-slot binding always takes that branch.
							AAdd(aElements, new __Array(new __Usual[] { uValue, __Usual.op_Implicit(oGE), uSymbol, sItemSymbol }));

						}

					}

				}

				n = ALen(aElements);

				nLeft = n;

				// Compares each collected value with items 2 onward. The first mismatch counts the
				// field out of nLeft, and the scan of further items stops.
				for (uint i = 1; i <= n; i++)

				{

					uValue = aElements.__GetElement(new int[] { (int)i - 1, 0 });

					lDiffers = false;

					if (ALen((__Array)aElements.__GetElement((int)i - 1)) == 4)

					{

						sItemSymbol = (__Symbol)aElements.__GetElement(new int[] { (int)i - 1, 3 });

						for (uint j = 2; j <= nItems; j++)

						{

							oItem = (DBItem)__Usual.ToObject(aItems.__GetElement((int)j - 1));

							uOriginalValue = IVarGet(oItem, (string)sItemSymbol);

							if (!(uValue == uOriginalValue))

							{

								lDiffers = true;

								nLeft--;

								break;

							}

						}

					}

					else if (ALen((__Array)aElements.__GetElement((int)i - 1)) == 5)

					{

						for (uint j = 2; j <= nItems; j++)

						{

							oItem = (DBItem)__Usual.ToObject(aItems.__GetElement((int)j - 1));

							uOriginalValue = Send(__Usual.op_Implicit(oItem), String2Symbol((string)((__Usual)"get" + aElements.__GetElement(new int[] { (int)i - 1, 3 }))), aElements.__GetElement(new int[] { (int)i - 1, 4 }));

							if (!(uValue == uOriginalValue))

							{

								lDiffers = true;

								nLeft--;

								break;

							}

						}

					}

					if (lDiffers)

					{

						// A NIL element marks the field as differing, so the write loop below
						// skips it.
						aElements.__SetElement(__Usual.op_Implicit((object)null), new int[] { (int)i - 1, 1 });

					}

				}

				// The container is cleared before values are written straight into the controls,
				// so no single item stays loaded while several are being edited.
				oContainer.Item = null;

				// If every collected field differed, nothing is written.
				if (nLeft != 0)

				{

					for (uint i = 1; i <= n; i++)

					{

						oGE = (GUIElement)__Usual.ToObject(aElements.__GetElement(new int[] { (int)i - 1, 1 }));

						if (!Empty(__Usual.op_Implicit(oGE)))

						{

							uValue = aElements.__GetElement(new int[] { (int)i - 1, 0 });

							uSymbol = (__Symbol)aElements.__GetElement(new int[] { (int)i - 1, 2 });

							// Writes the value to the control property named in the binding, which
							// is the property that Save reads back from the control.
							IVarPut(oGE.Control, (string)uSymbol, uValue);

						}

					}

				}

				LibFunctions.ShowNormalCursor();

			}

		}

		

		/// <summary>
		/// Called with the drawn rows to link each tick box to the controls it enables or disables.
		/// It also creates oGUIElementCollection and, if requested, the OK and Cancel buttons.
		/// </summary>
		public virtual void _PostDrawControls(__Array aElems)

		{

			GUIElementLogical oL;

			if (lWithCheckBoxes)

			{

				for (uint n = 1; n <= ALen(aElems); n++)

				{

					if (lCheckBoxBeforeLabel)

					{

						// Rows shorter than 3 or with no tick box in the expected slot are
						// skipped. When the tick box comes first, both the label and the control
						// become its children.
						if (ALen((__Array)aElems.__GetElement((int)n - 1)) >= 3 && IsInstanceOfUsual(aElems.__GetElement(new int[] { (int)n - 1, 0 }), "GUIELEMENTLOGICAL"))

						{

							oL = (GUIElementLogical)__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, 0 }));

							oL.AddChild(__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, 1 })));

							oL.AddChild(__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, 2 })));

						}

					}

					else

					{

						if (ALen((__Array)aElems.__GetElement((int)n - 1)) >= 3 && IsInstanceOfUsual(aElems.__GetElement(new int[] { (int)n - 1, 1 }), "GUIELEMENTLOGICAL"))

						{

							oL = (GUIElementLogical)__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, 1 }));

							// With the label first, only the control is attached; the label stays
							// outside the tick box.
							oL.AddChild(__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, 2 })));

						}

					}

				}

			}

			oGUIElementCollection = new GUIElementCollection(aElems);

			if (this.lAddOkCancelButtons)

			{

				// The drawer receives this dialog; OK and Cancel below are the handlers it can
				// reach.
				new OKCancelButtonDrawer(this);

			}

		}

		

		[ClipperCallingConvention(new string[] { "oControlEvent" })]

		public override __Usual ButtonClick(params __Usual[] uParams)

		{

			__Usual oControlEvent = default(__Usual);

			if (uParams != null && uParams.Length > 0)

			{

				oControlEvent = uParams[0];

			}

			Vulcan.VO.Control oControl;

			GUIElement oGE;

			// The base handler runs first; then the click is passed to the GUI element that owns
			// the clicked control.
			base.ButtonClick(oControlEvent);

			oControl = (Vulcan.VO.Control)__Usual.ToObject(IVarGet(__Usual.ToObject(oControlEvent), "Control"));

			if (Empty(oControl))

			{

				return __Usual._NIL;

			}

			// Relies on oGUIElementCollection, which is built in _PostDrawControls.
			oGE = oGUIElementCollection.GetGUIElementFromControl(oControl);

			if (!Empty(__Usual.op_Implicit(oGE)))

			{

				// The dialog is marked changed only when the element reports a change, and Save
				// does nothing unless lHasChanged is set.
				if (oGE.Click(oControl))

				{

					lHasChanged = true;

				}

			}

			return __Usual._NIL;

		}

		

		public override bool Load(DBRecord oItem, bool lForceReload)

		{

			// In deferred-draw mode a single Load always selects the layout without tick boxes
			// before drawing, so Save takes the base path.
			if (lUseLoadForDraw)

			{

				lWithCheckBoxes = false;

				this._DrawControlsOnLoad(new __Array(new __Usual[] { __Usual.op_Implicit(oItem) }));

			}

			bool l;

			l = base.Load(oItem, lForceReload);

			return l;

		}

		

		public virtual void LoadMultiple(__Array aItems)

		{

			GUIElementLogical oL;

			__Array aElems;

			// Deferred drawing chooses the tick-box layout and draws it for the given items.
			// Otherwise rows that are already drawn only have their tick boxes cleared and their
			// children updated.
			if (lUseLoadForDraw)

			{

				lWithCheckBoxes = true;

				this._DrawControlsOnLoad(aItems);

			}

			else

			{

				aElems = oGUIElementCollection.GUIElements;

				for (uint n = 1; n <= ALen(aElems); n++)

				{

					// The checkbox sits in slot 0 when it comes before the label, else in slot 1.
					if (ALen((__Array)aElems.__GetElement((int)n - 1)) >= 2 && IsInstanceOfUsual(aElems.__GetElement(new int[] { (int)n - 1, lCheckBoxBeforeLabel ? 0 : 1 }), "GUIELEMENTLOGICAL"))

					{

						oL = (GUIElementLogical)__Usual.ToObject(aElems.__GetElement(new int[] { (int)n - 1, lCheckBoxBeforeLabel ? 0 : 1 }));

						oL.Control.Value = false;

						oL.EnableDisableChildren();

					}

				}

			}

			// Stored before the fill so the items are in place for Save.
			this.aItems = aItems;

			if (lFillCommonData)

			{

				this._FillCommonData(aItems);

			}

			// Filling controls can look like edits, so the changed flag is cleared after filling.
			lHasChanged = false;

			Caption = Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");

		}

		

		[ClipperCallingConvention(new string[] { })]

		public virtual void OK(params __Usual[] uParams)

		{

			// The dialog ends with result 1 whatever Save returns.
			this.Save();

			lHasChanged = false;

			this.EndDialog(1);

		}

		

		[ClipperCallingConvention(new string[] { "oE" })]

		public override __Usual QueryClose(params __Usual[] uParams)

		{

			__Usual oE = default(__Usual);

			if (uParams != null && uParams.Length > 0)

			{

				oE = uParams[0];

			}

			// This skips whatever checks base.QueryClose makes before closing.
			if (lIgnoreQueryClose)

			{

				return true;

			}

			return base.QueryClose(oE);

		}

		

		[ClipperCallingConvention(new string[] { })]

		public override bool Save(params __Usual[] uParams)

		{

			// Stays false when nothing has changed, so an unchanged dialog reports false.
			bool l = false;

			__Usual uVal;

			GUIElement oGE;

			GUIElementLogical oL;

			DBItem oItem;

			uint n, t;

			bool lNotifyMethod;

			if (lHasChanged)

			{

				LibFunctions.ShowWaitCursor();

				if (lWithCheckBoxes)

				{

					t = ALen(aGUIElementBindings);

					n = ALen(aItems);

					for (uint i = 1; i <= t; i++)

					{

						// Only bindings with a real tick box can be written. Read-only rows have
						// NIL here and are skipped, and so are rows whose box is unticked.
						if (IsInstanceOfUsual(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 0 }), "GUIELEMENTLOGICAL"))

						{

							oL = (GUIElementLogical)__Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 0 }));

							if ((bool)oL.Value)

							{

								oGE = (GUIElement)__Usual.ToObject(aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 1 }));

								// Button elements keep their own Value; every other element is
								// read from its control property named in slot 2.
								if (IsInstanceOfUsual(__Usual.op_Implicit(oGE), "GUIELEMENTBUTTON"))

								{

									uVal = oGE.Value;

								}

								else

								{

									uVal = IVarGet(oGE.Control, (string)aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 2 }));

								}

								// The same value goes into every item, through "set" plus the
								// method base with parameter and value for 5-slot bindings, or the
								// named property otherwise.
								for (uint k = 1; k <= n; k++)

								{

									oItem = (DBItem)__Usual.ToObject(aItems.__GetElement((int)k - 1));

									if (ALen((__Array)aGUIElementBindings.__GetElement((int)i - 1)) == 5)

									{

										Send(__Usual.op_Implicit(oItem), String2Symbol((string)((__Usual)"set" + aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 3 }))), aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 4 }), uVal);

									}

									else

									{

										IVarPut(oItem, (string)aGUIElementBindings.__GetElement(new int[] { (int)i - 1, 3 }), uVal);

									}

								}

							}

						}

					}

					l = true;

					// The owner is notified only if it has a NOTIFY method, and then with SAVE and
					// each item in turn.
					lNotifyMethod = IsMethod(__Usual.ToObject(Owner), "NOTIFY");

					t = ALen(aItems);

					for (uint i = 1; i <= t; i++)

					{

						oItem = (DBItem)__Usual.ToObject(aItems.__GetElement((int)i - 1));

						// After the first failed save, l stays false and later items are no longer
						// saved. The owner is still notified for each item.
						l = l ? ((DBRecord)oItem).Save() : false;

						if (lNotifyMethod)

						{

							Send(Owner, new __Symbol("NOTIFY"), new __Symbol("SAVE"), __Usual.op_Implicit(oItem));

						}

					}

				}

				else

				{

					// Single-edit mode saves through the base dialog and its container binding.
					l = base.Save();

				}

				LibFunctions.ShowNormalCursor();

			}

			return l;

		}

	}

}
