/*
 * Builds the property panes of a form-layout editor and the controls they use. Every pane derives
 * from TabEditorWindowNew, a detail window with scroll bars, and edits a field or group cache
 * through CacheAsDBRecord. That wrapper lets the database-record Load/Save machinery read and
 * write the cache's properties by name. FieldEditorPropWindow draws the rows shared by all fields
 * and records where they end, and each field kind's pane draws its own rows below. Each Save
 * validates first, then hands off to the base, which refreshes the owner's current item. The small
 * control subclasses at the end change how a combo box, fixed text, single-line edit and
 * multi-line edit react to events.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Domain.DynGui;
using RT = VulcanRTFuncs.Functions;
using LibraryFunctions = global::Library.Functions;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Shared field pane: handles the enable-by and GUID pickers and saves whenever the field-type
	/// list changes.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class FieldEditorPropWindow : TabEditorWindowNew
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oDrawer) as DynamicTabWindowEditor makes each field property pane: the
		/// drawer's rows drawn from the top, its container loading and saving the edited field cache (Load, Save),
		/// and its elements kept for the methods below. oPropBB is where they end; a kind's own rows go below it.
		/// </summary>
		public FieldEditorPropWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// args[2] must hold a FieldPropDrawer, or the cast throws; its elements are copied out
			// before Draw so the pickers below can reach them.
			FieldPropDrawer oDrawer = (FieldPropDrawer)__Usual.ToObject(args[2]);
			oContainer = oDrawer.oContainer;
			oEnableBy = oDrawer.oEnableBy;
			oWidth = oDrawer.oWidth;
			oHeight = oDrawer.oHeight;
			oFieldType = oDrawer.oFieldType;
			oIFDGuid = oDrawer.oIFDGuid;
			// Drawing starts 10 pixels in from the left and 10 below the canvas top; the returned
			// box is kept so subclasses can place their rows at its left and bottom.
			oPropBB = (BoundingBox)__Usual.ToObject(Draw(__Usual.op_Implicit(oDrawer), new Point(10, RT.IVarGet(__Usual.ToObject(CanvasArea), "Top") - 10)));
		}

		protected BoundingBox oPropBB;

		protected GUIElement oEnableBy;
		protected GUIElement oWidth;
		protected GUIElement oHeight;
		protected GUIElement oFieldType;
		protected GUIElementButton oIFDGuid;

		/// <summary>
		/// The IFD concept chooser (060's left-out copy of this window): the chosen concept's GUID goes into the
		/// GUID box. The IFD client is made here, where the dialog is made, and handed to it logged in; the IFD
		/// account the program used is in no file, so it logs in with the user's e-mail.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void IFDGuidButton(params __Usual[] args)
		{
			// No loaded item means there is no cache to attach a concept to, so no dialog is
			// opened.
			if (oItem == null)
			{
				return;
			}
			string cIfdGuid = "";
			Vo.Library.IFDWebServiceWrapper oIFDWrapper = new Vo.Library.IFDWebServiceWrapper();
			oIFDWrapper.Login(oProject.User.Email, "");
			IFDChooseDialog oIFDChoose = new IFDChooseDialog(this, new __Usual((object)oProject), new __Array(new __Usual[0]), new __Usual((object)oIFDWrapper));
			oIFDChoose.Show(3);
			// Only a result of 1 changes the box; if the chosen object is neither concept type,
			// the box is set to an empty string.
			if (oIFDChoose.Result == 1)
			{
				if (oIFDChoose.ChoosenObject is Torvoza.Galtenix.Ifd.IfdConcept oConcept)
				{
					cIfdGuid = oConcept.guid;
				}
				else if (oIFDChoose.ChoosenObject is Torvoza.Galtenix.Ifd.IfdConceptInRelationship oInRelationship)
				{
					cIfdGuid = oInRelationship.guid;
				}
				oIFDGuid.Control.TextValue = cIfdGuid;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearIFDGuidButton(params __Usual[] args)
		{
			// Both the cache's Guid and the shown text are cleared, so the pane and the cache
			// agree without a reload.
			if (oItem != null)
			{
				((CacheAsDBRecord)oItem).FieldCache.Guid = "";
				oIFDGuid.Control.TextValue = "";
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearEnableBy(params __Usual[] args)
		{
			// An empty array, not null, is stored, so later code that reads
			// EnabledDisabledBy.Length keeps working.
			if (oItem != null)
			{
				((CacheAsDBRecord)oItem).FieldCache.EnabledDisabledBy = new string[0];
				oEnableBy.Control.TextValue = "";
			}
		}

		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ListBoxSelect(params __Usual[] args)
		{
			__Usual oControlEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oControlEvent = args[0];
			}
			// The base selection handling runs first, then the pane is saved, so the current edits
			// reach the cache before the owner is told to switch windows.
			base.ListBoxSelect(oControlEvent);
			Save();
			// Only a change in the field-type list switches the owner to the pane for the cache's
			// type; other lists just save.
			if (RT.IVarGet(__Usual.ToObject(oControlEvent), "Control") == new __Usual((object)oFieldType.Control))
			{
				RT.Send(Owner, (__Usual)new __Symbol("SETCURRENTWINDOW"), new __Usual((object)((CacheAsDBRecord)oItem).Cache));
				// GuiText is blanked after a type change, since a text left over from the old type
				// could be invalid for the new one (the numeric pane checks it as a picture).
				if (RT.IsInstanceOf(((CacheAsDBRecord)oItem).Cache, "FIELDCACHE"))
				{
					((CacheAsDBRecord)oItem).FieldCache.GuiText = "";
				}
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void EnableBy(params __Usual[] args)
		{
			FieldCache oFieldCache;
			EnableByWindow oSelectDepotWindow;
			string[] cValues;
			if (oItem == null)
			{
				return;
			}
			oFieldCache = ((CacheAsDBRecord)oItem).FieldCache;
			oSelectDepotWindow = new EnableByWindow(new __Usual((object)this));
			// The tree is filled from the owner's current flag, so the choices are limited to
			// fields under that flag.
			oSelectDepotWindow.FillTreeView((FlagCache)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(Owner), "CurrentFlag")), oFieldCache);
			oSelectDepotWindow.Show(3);
			if (oSelectDepotWindow.Result == 1)
			{
				cValues = oSelectDepotWindow.Element;
				// A cancelled dialog or an empty choice leaves the cache and the text unchanged.
				if (cValues != null && cValues.Length > 0)
				{
					// The current field must already have its field, group element and group
					// numbers, which are only set once it is in the database; otherwise the user
					// is asked to save first.
					if (RT.Empty(oFieldCache.FieldNo) || RT.Empty(oFieldCache.GroupElement.GroupElementNo) || RT.Empty(oFieldCache.GroupElement.Group.GroupNo))
					{
						LibraryFunctions.ErrorMsgBox(Languages.Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Languages.Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
						// In this branch the first three chosen values are left-padded to two
						// digits with zeros, so "5" becomes "05".
						cValues[0] = RT.PadL(cValues[0], 2, "0");
						cValues[1] = RT.PadL(cValues[1], 2, "0");
						cValues[2] = RT.PadL(cValues[2], 2, "0");
					}
					else if (RT.Empty(cValues[0]) || RT.Empty(cValues[1]) || RT.Empty(cValues[2]))
					{
						LibraryFunctions.ErrorMsgBox(Languages.Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Languages.Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
					}
					else if (cValues[0] == oFieldCache.FieldNo && cValues[1] == oFieldCache.GroupElement.GroupElementNo && cValues[2] == oFieldCache.GroupElement.Group.GroupNo)
					{
						LibraryFunctions.ErrorMsgBox(Languages.Language.GetLang("LANG_SAME_FIELD_ENABLE_CAPTION"), Languages.Language.GetLang("LANG_SAME_FIELD_ENABLE_TEXT"), this);
					}
					else
					{
						// Only here is the choice stored, and the shown text is rebuilt from it.
						oFieldCache.EnabledDisabledBy = cValues;
						SetEnableByText(cValues);
					}
				}
			}
		}

		public virtual void SetEnableByText(string[] cEnableFlag)
		{
			int i;
			string cEditText = "";
			if (cEnableFlag != null && cEnableFlag.Length > 0)
			{
				// Entries are prepended, so the text lists them in reverse order; {"03","02","01"}
				// gives "010203".
				for (i = 1; i <= cEnableFlag.Length; i++)
				{
					cEditText = cEnableFlag[i - 1] + cEditText;
				}
				if (oItem != null)
				{
					// The field's flag number leads; with flag "07" the example above shows
					// "07010203".
					cEditText = ((CacheAsDBRecord)oItem).FieldCache.FlagNo + cEditText;
				}
				oEnableBy.Control.TextValue = cEditText;
			}
			else
			{
				// A null or empty array clears both the cache and the text, as the clear button
				// does.
				ClearEnableBy();
			}
		}

		public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
		{
			FieldCache oFieldCache;
			if (oItem != null)
			{
				oFieldCache = ((CacheAsDBRecord)oItem).FieldCache;
				// The base load fills the bound controls; only when it succeeds is the enable-by
				// text written.
				if (base.Load(oItem, lForceReload))
				{
					SetEnableByText(oFieldCache.EnabledDisabledBy);
					// Writing the enable-by text counts as a change, so the flag is reset after it
					// and a freshly loaded field reads as unedited.
					lHasChanged = false;
					return true;
				}
			}
			// A null item or a failed base load both report false.
			return false;
		}
	}

	/// <summary>
	/// Group pane with one numeric row for the column position; the container binds it to
	/// COLUMNPOSITION.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class GroupEditorPropWindow : TabEditorWindowNew
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as DynamicTabWindowEditor makes it: the group's column position, bound
		/// through the container to the edited group cache.
		/// </summary>
		public GroupEditorPropWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			// Two digits, no decimals, so the column ranges up to 99.
			oColumnPositionElem = new GUIElementNumeric(2, 0);
			oDrawer.Add(Languages.Language.GetLang("LANG_COLUMN"), oColumnPositionElem);
			oContainer.bind(__Usual.op_Implicit(oColumnPositionElem), new __Symbol("VALUE"), new __Symbol("COLUMNPOSITION"));
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, RT.IVarGet(__Usual.ToObject(CanvasArea), "Top") - 10));
		}

		private GUIElementNumeric oColumnPositionElem;

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] args)
		{
			// A column of zero or less is refused silently: nothing is saved and the owner is not
			// refreshed.
			if (oColumnPositionElem.Value <= 0)
			{
				return false;
			}
			return base.Save();
		}
	}

	/// <summary>
	/// Multi-line field pane; it adds no rows of its own and only checks the display number on
	/// load.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class MultiLineFieldPropertyWindow : FieldEditorPropWindow
	{
		public MultiLineFieldPropertyWindow(params Vulcan.__Usual[] args) : base(args) { }

		public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
		{
			FieldCache oFieldCache;
			if (oItem == null)
			{
				return false;
			}
			oFieldCache = ((CacheAsDBRecord)oItem).FieldCache;
			// Any display number other than 1 or 2 is forced to 2 before the base load, so the
			// bound controls show a valid choice.
			if (oFieldCache.GuiNumber != 1 && oFieldCache.GuiNumber != 2)
			{
				oFieldCache.GuiNumber = 2;
			}
			return base.Load(oItem, lForceReload);
		}
	}

	/// <summary>
	/// Numeric field pane; its rows are drawn below the shared ones.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class NumericFieldPropertyWindow : FieldEditorPropWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oDrawer, aDataTypes): below the shared rows, the number's picture (the field's
		/// GuiText, checked by Save) and its data type (unit) from those the editor read ({label, id}).
		/// </summary>
		public NumericFieldPropertyWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			// args[3] supplies the list of data types; the other combo box arguments are left as
			// NIL.
			GUIElementComboBox oDataType = new GUIElementComboBox(args[3], __Usual._NIL, __Usual._NIL, __Usual._NIL, false);
			oElem = new GUIElementText();
			oDrawer.Add(Languages.Language.GetLang("LANG_FORMAT"), oElem);
			oContainer.bind(__Usual.op_Implicit(oElem), new __Symbol("TEXTVALUE"), new __Symbol("GUITEXT"));
			oDrawer.Add(Languages.Language.GetLang("LANG_DATA_TYPE"), oDataType);
			oContainer.bind(__Usual.op_Implicit(oDataType), new __Symbol("VALUE"), new __Symbol("DATAUNITTYPE"));
			// Placed at oPropBB's left and bottom, directly below the shared rows.
			Draw(__Usual.op_Implicit(oDrawer), new Point(oPropBB.Left, oPropBB.Bottom));
		}

		protected GUIElementText oElem;

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] args)
		{
			string cValue = (string)oElem.Control.TextValue;
			// An invalid picture shows an error and returns false before the base save, so neither
			// the cache nor the owner is touched.
			if (!NumericElementDefaultRules.IsNumericPictureValid(cValue))
			{
				LibraryFunctions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_INVALID_NUMMERICPICTURE"), this);
				return false;
			}
			else
			{
				return base.Save();
			}
		}
	}

	/// <summary>
	/// Pane for a field with fixed choices; the choices are not bound, so Load and Save translate
	/// between DataEnum and the text box.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RadioFieldPropertyWindow : FieldEditorPropWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oDrawer): below the shared rows, the choices one a line, which Load and Save
		/// write and read themselves.
		/// </summary>
		public RadioFieldPropertyWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			// A 300 by 8 multi-line box for the choices, placed below the shared rows.
			oDCElems = new GUIElementMultiLine(new __Array(new __Usual[] { 300, 8 }), 2);
			oDrawer.Add(Languages.Language.GetLang("LANG_VALUES"), oDCElems);
			Draw(__Usual.op_Implicit(oDrawer), new Point(oPropBB.Left, oPropBB.Bottom));
		}

		protected GUIElementMultiLine oDCElems;

		public override bool Load(Torvoza.Galtenix.Classes.DBRecord oItem, bool lForceReload)
		{
			FieldCache oFieldCache;
			object[] dataEnum;
			int i, iMax;
			string cText = "";
			if (oItem != null)
			{
				oFieldCache = ((CacheAsDBRecord)oItem).FieldCache;
				dataEnum = oFieldCache.DataEnum;
				// Array entries become "description §§§ value" lines and other entries their
				// string form, joined by CRLF with none after the last: {{"Yes","1"},"No"} gives
				// "Yes §§§ 1\r\nNo".
				iMax = dataEnum.Length;
				for (i = 1; i <= iMax; i++)
				{
					if (dataEnum[i - 1].GetType() == typeof(object[]))
					{
						object[] varray = (object[])dataEnum[i - 1];
						cText = cText + RT.AsString(new __Usual(varray[0])) + " §§§ " + RT.AsString(new __Usual(varray[1]));
					}
					else
					{
						cText += RT.AsString(new __Usual(dataEnum[i - 1]));
					}
					if (i < iMax)
					{
						cText = cText + "\r\n";
					}
				}
				oDCElems.Control.TextValue = cText;
				// A display number outside 1..7 is reset to 1 before the base load.
				if (!(oFieldCache.GuiNumber >= 1 && oFieldCache.GuiNumber <= 7))
				{
					oFieldCache.GuiNumber = 1;
				}
			}
			// The base load runs even for a null item, which then returns false.
			return base.Load(oItem, lForceReload);
		}

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] args)
		{
			FieldCache oCache = null;
			string cLineText, cDescrription, cValue;
			int i, iMax;
			object[] dataEnum;
			MultiLineEdit oMLE = (MultiLineEdit)oDCElems.Control;
			bool lValuesChanged;
			if (oItem != null)
			{
				oCache = ((CacheAsDBRecord)oItem).FieldCache;
			}
			//Remove empty entrys at the end of the MLE
			iMax = (int)oMLE.LineCount;
			for (i = iMax; i >= 1; i--)
			{
				if (RT.Empty(RT.AllTrim((string)oMLE.GetLine(i, 500))))
				{
					iMax = iMax - 1;
				}
				else
				{
					break;
				}
			}
			//Load the entries in an array
			dataEnum = new object[iMax];
			for (i = 1; i <= iMax; i++)
			{
				// Each line is read up to 500 characters and trimmed.
				cLineText = RT.AllTrim((string)oMLE.GetLine(i, 500));
				int nSeparatorPos = cLineText.IndexOf("§§§");
				// A separator found after position 0 splits the line into {description, value}:
				// "Yes §§§ 1" gives {"Yes","1"}. A line that starts with the separator is kept
				// whole as one string.
				if (nSeparatorPos > 0)
				{
					cDescrription = "";
					cValue = "";

					cDescrription = cLineText.Substring(0, nSeparatorPos).Trim();
					cValue = cLineText.Substring(nSeparatorPos + 3).Trim();
					dataEnum[i - 1] = new object[] { cDescrription, cValue };
				}
				else
				{
					dataEnum[i - 1] = cLineText;
				}
			}

			// first check only length of arrays
			lValuesChanged = false;
			// The flag ends up true only if the lengths match and every entry compares equal:
			// pairs element by element, plain strings by Equals, and a pair against a string as
			// different.
			if (oCache.DataEnum.Length == dataEnum.Length)
			{
				lValuesChanged = true;
				// then only check every value - this minimizes performanceloss
				for (i = 1; i <= dataEnum.Length; i++)
				{
					if (oCache.DataEnum[i - 1].GetType() == typeof(object[]) && dataEnum[i - 1].GetType() == typeof(object[]))
					{
						if (!Infrastructure.Utils.CompareObjectArrays((object[])oCache.DataEnum[i - 1], (object[])dataEnum[i - 1]))
						{
							lValuesChanged = false;
							break;
						}
					}
					else if (oCache.DataEnum[i - 1].GetType() == typeof(object[]) || dataEnum[i - 1].GetType() == typeof(object[]))
					{
						lValuesChanged = false;
						break;
					}
					else
					{
						if (!object.Equals(oCache.DataEnum[i - 1], dataEnum[i - 1]))
						{
							lValuesChanged = false;
							break;
						}
					}
				}
			}

			// DataEnum is replaced only when the entries differ, so saving unchanged choices
			// leaves the cache's array as it was.
			if (!lValuesChanged)
			{
				// The earlier choices are kept in OldDataEnum only if it is still empty, so it
				// holds the first non-empty set replaced since it was last empty.
				if (!RT.Empty(new __Usual((object)oCache.DataEnum)) && RT.Empty(new __Usual((object)oCache.OldDataEnum)))
				{
					oCache.OldDataEnum = oCache.DataEnum;
				}
				oCache.DataEnum = dataEnum;
			}
			return base.Save();
		}
	}

	/// <summary>
	/// Base of every pane: a detail window whose scroll bars follow the canvas and whose saves
	/// refresh the owner's current item.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TabEditorWindowNew : DBItemDetailWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as DynamicTabWindowEditor makes its start pane (the window cache's page): the
		/// detail window, and the scroll bars over its canvas that Resize, the scroll events and the mouse wheel move
		/// (hidden while the content fits).
		/// </summary>
		public TabEditorWindowNew(params Vulcan.__Usual[] args) : base(args)
		{
			// The helper is sized from the canvas width and height taken at construction.
			oScrollBarHelper = new ScrollBarHelper(this, new Dimension(RT.IVarGet(__Usual.ToObject(CanvasArea), "Width"), RT.IVarGet(__Usual.ToObject(CanvasArea), "Height")));
			oScrollBarHelper.EnableScrollBars();
		}

		private const uint WM_MOUSEWHEEL = 0x020A;

		protected ScrollBarHelper oScrollBarHelper;

		public virtual void Fill(Torvoza.Galtenix.Classes.DBRecord oObj)
		{
			// Fill always forces a reload, even for the item already shown.
			Load(oObj, true);
		}

		[ClipperCallingConvention(new string[] { "oResizeEvent" })]
		public override __Usual Resize(params __Usual[] args)
		{
			__Usual oResizeEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oResizeEvent = args[0];
			}
			ResizeEvent oEvent = (ResizeEvent)__Usual.ToObject(oResizeEvent);
			// The base resizes first, so the helper measures the new client size.
			base.Resize(new __Usual((object)oEvent));
			if (oScrollBarHelper != null)
			{
				// Null checks guard events that may arrive before the constructor has created the
				// helper.
				oScrollBarHelper.HandleReSizeEvent(oEvent);
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void RefreshTab(params __Usual[] args)
		{
			RT.Send(Owner, (__Usual)new __Symbol("REFRESHTAB"));
		}

		[ClipperCallingConvention(new string[] { })]
		public override bool Save(params __Usual[] args)
		{
			bool lRetval;
			// The owner is told to refresh even when the base save returns false; the result is
			// passed back unchanged.
			lRetval = base.Save();
			RT.Send(Owner, (__Usual)new __Symbol("REFRESHCURRENTITEM"));
			return lRetval;
		}

		[ClipperCallingConvention(new string[] { "oScrollEvent" })]
		public override __Usual VerticalScroll(params __Usual[] args)
		{
			__Usual oScrollEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oScrollEvent = args[0];
			}
			ScrollEvent oEvent = (ScrollEvent)__Usual.ToObject(oScrollEvent);
			if (oScrollBarHelper != null)
			{
				// The helper moves the content before the base handling runs.
				oScrollBarHelper.HandleVerticalScrollEvent(oEvent);
			}
			return base.VerticalScroll(oScrollEvent);
		}

		[ClipperCallingConvention(new string[] { "oScrollEvent" })]
		public override __Usual HorizontalScroll(params __Usual[] args)
		{
			__Usual oScrollEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oScrollEvent = args[0];
			}
			ScrollEvent oEvent = (ScrollEvent)__Usual.ToObject(oScrollEvent);
			if (oScrollBarHelper != null)
			{
				oScrollBarHelper.HandleHorizontalScrollEvent(oEvent);
			}
			return base.HorizontalScroll(oScrollEvent);
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual Dispatch(params __Usual[] args)
		{
			__Usual oE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			Event oEvent = (Event)__Usual.ToObject(oE);
			// Only mouse-wheel messages go to the helper, and every event still reaches the base.
			if (oScrollBarHelper != null && oEvent != null && oEvent.uMsg == WM_MOUSEWHEEL)
			{
				oScrollBarHelper.HandleMouseScrollEvent(oEvent);
			}
			return base.Dispatch(new __Usual((object)oEvent));
		}
	}

	/// <summary>
	/// Wraps a cache so the record-based Load/Save and bindings can use it.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class CacheAsDBRecord : Torvoza.Galtenix.Classes.DBRecord
	{
		// this class allows to load and save a cache as normal DB record
		private DynDataCache oCache;

		/// <summary>
		/// Id 0 and no project: the record never touches the database.
		/// </summary>
		public CacheAsDBRecord(DynDataCache oCache) : base(0, (Torvoza.Galtenix.Classes.Project)null)
		{
			this.oCache = oCache;
		}

		public virtual DynDataCache Cache
		{
			get
			{
				return oCache;
			}
		}

		public virtual FieldCache FieldCache
		{
			get
			{
				// This cast throws InvalidCastException for any cache that is not a FieldCache.
				return (FieldCache)oCache;
			}
		}

		public override string Name
		{
			get
			{
				return oCache.Name;
			}
			set
			{
				oCache.Name = value;
			}
		}

		/// <summary>
		/// Nothing is read from a query; the data already lives in the cache.
		/// </summary>
		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			return true;
		}

		/// <summary>
		/// Late-bound reads of names the record lacks come here and are answered from the cache;
		/// TYPE on a field cache is turned into its database value.
		/// </summary>
		public virtual __Usual NoIVarGet(__Symbol sSym)
		{
			// implement type mapping
			if (oCache.GetType() == typeof(FieldCache) && RT.Symbol2String(sSym) == "TYPE")
			{
				return (__Usual)Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(((FieldCache)oCache).Type);
			}
			return RT.IVarGet(oCache, (string)sSym);
		}

		/// <summary>
		/// The write mirror of NoIVarGet: a TYPE string is converted back to the field data type,
		/// and other names are written to the cache.
		/// </summary>
		public virtual __Usual NoIVarPut(__Symbol sSym, __Usual uValue)
		{
			// implement type mapping
			if (oCache.GetType() == typeof(FieldCache) && RT.Symbol2String(sSym) == "TYPE")
			{
				((FieldCache)oCache).Type = Infrastructure.FieldDataTypeHelper.GetFieldDataType(RT.AsString(uValue));
				return __Usual._NIL;
			}
			return RT.IVarPut(oCache, (string)sSym, uValue);
		}

		public override bool Save()
		{
			// Saving the record writes nothing to the database; the cache was already changed
			// through NoIVarPut.
			return true;
		}
	}

	/// <summary>
	/// Combo box whose CurrentText override only passes through to the base.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _ComboBox : ComboBox
	{
		public _ComboBox(params Vulcan.__Usual[] args) : base(args) { }
		public override __Usual CurrentText
		{
			get
			{
				return base.CurrentText;
			}
			set
			{
				base.CurrentText = value;
			}
		}
	}

	/// <summary>
	/// Fixed text that turns lUseDrawText off when disabled and back on when enabled, after the
	/// base call in both cases.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _DisableEnableFixedText : FixedText
	{
		public _DisableEnableFixedText(params Vulcan.__Usual[] args) : base(args) { }
		[ClipperCallingConvention(new string[] { })]
		public override __Usual Disable(params __Usual[] args)
		{
			base.Disable();
			lUseDrawText = false;
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Enable(params __Usual[] args)
		{
			base.Enable();
			lUseDrawText = true;
			return __Usual._NIL;
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class _RightSLE : rightSLE
	{
		public _RightSLE(params Vulcan.__Usual[] args) : base(args) { }
		private const uint WM_RBUTTONDOWN = 0x0204;

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}
			// A right-button press returns 1 without calling the base, so the base handler never
			// sees it; all other messages pass on.
			if (RT.IVarGet(__Usual.ToObject(oEvent), "Message") == WM_RBUTTONDOWN)
			{
				return 1;
			}
			else
			{
				return base.Dispatch(oEvent);
			}
		}

		/// <summary>
		/// Write-only: the value is cast to int and stored in wFocusSel.
		/// </summary>
		public virtual __Usual FocusSelectStyle
		{
			set
			{
				wFocusSel = (int)value;
			}
		}
	}

	/// <summary>
	/// Multi-line edit for a text dialog that keeps every key, inserts Tab as text, and maps F2 and
	/// Esc to the owner's OK and Cancel.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ExpandTextDialigMLE : MultiLineEdit
	{
		public ExpandTextDialigMLE(params Vulcan.__Usual[] args) : base(args) { }

		private const uint WM_GETDLGCODE = 0x0087;
		private const uint WM_CHAR = 0x0102;
		private const uint VK_TAB = 0x09;

		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual Dispatch(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}
			// Values that are not Event objects skip the message checks.
			if (!RT.IsInstanceOfUsual(oEvent, "EVENT"))
			{
				return base.Dispatch(oEvent);
			}
			else
			{
				Event oEv = (Event)__Usual.ToObject(oEvent);

				if (oEv.Message == WM_GETDLGCODE)
				{
					// DLGC_WANTALLKEYS
					EventReturnValue = 4;
					return 1;
				}
				if (oEv.Message == WM_CHAR && oEv.wParam == VK_TAB)
				{
					// A typed Tab is pasted as a tab character, and the message is not passed to
					// the base.
					Paste("\t");
					return 1;
				}
				return base.Dispatch(new __Usual((object)oEv));
			}
		}

		[ClipperCallingConvention(new string[] { "oKE" })]
		public override __Usual KeyUp(params __Usual[] args)
		{
			__Usual oKE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oKE = args[0];
			}
			// Keys are checked on release; the base KeyUp still runs after the owner has been sent
			// OK or CANCEL.
			if (!RT.Empty(oKE) && RT.IVarGet(__Usual.ToObject(oKE), "KeyCode") == 113) //F2
			{
				RT.Send(Owner, (__Usual)new __Symbol("OK"));
			}
			else if (!RT.Empty(oKE) && RT.IVarGet(__Usual.ToObject(oKE), "KeyCode") == 27) //ESC
			{
				RT.Send(Owner, (__Usual)new __Symbol("CANCEL"));
			}
			return base.KeyUp(oKE);
		}
	}
}
