/*
 * Edits one field record's properties and handles its buttons. These pick another field of the
 * same element as the calculation source, pick an IFD concept GUID, and pick the field that
 * enables this one, and they can clear each of these. The enable-by choice comes from
 * EnableByWindow: its three codes are checked, stored in the field's DisabledBy, and then rendered
 * with the flag number by SetEnableByText. Load uses the same rendering for stored data. The owner
 * is asked by name for CurrentElement and CurrentFlag, and every list-box selection saves the
 * record at once.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VulcanVOWin32APILibrary;
using VulcanVOSystemClasses;
using VulcanVOGUIClasses;
using Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Ifd;
using Torvoza.Galtenix.Language;
using Library;
using static Library.Functions;

#pragma warning disable RCS1036

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FieldEditorPropWindow : TabEditorWindowNew
{
	protected GUIElement oEnableBy;

	protected GUIElement oCalculateField;

	protected GUIElement oWidth;

	protected GUIElement oHeight;

	protected GUIElement oFieldType;

	protected GUIElementButton oIFDGuid;

	[ClipperCallingConvention(new string[] { })]
	public virtual void CalculateButton(params __Usual[] _p_args)
	{
		// Nothing happens without a loaded field or when the owner's current element has no
		// fields.
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			FieldCache oCurrentField = (FieldCache)oItem;
			GroupElementCache oElement = (GroupElementCache)__Usual.ToObject(IVarGet(__Usual.ToObject(this.Owner), "CurrentElement"));
			if (!Empty(oElement))
			{
				__Array aFields = oElement.aFields;
				uint fieldCount = ALen(aFields);
				if (fieldCount != 0u)
				{
					// The element and every field in it must already have database numbers,
					// because the chosen field is stored by its FieldNo.
					if (Empty(oElement.GroupElementNo))
					{
						ErrorMsgBox(Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
						return;
					}
					ListSelectorDialog oListSelector = new ListSelectorDialog(new __Usual[] { __Usual.op_Implicit(this), __Usual.op_Implicit(oProject) });
					FastSortListView oListView = oListSelector.ListView;
					ListViewColumn oColumn = new ListViewColumn(new __Usual[] { 20, new __Symbol("VAL") });
					oColumn.Caption = "";
					oListView.AddColumn(new __Usual[] { oColumn });
					for (uint iField = 1u; iField <= fieldCount; iField = checked(iField + 1u))
					{
						FieldCache oField = (FieldCache)__Usual.ToObject(aFields.__GetElement((int)iField - 1));
						if (Empty(oField.FieldNo))
						{
							ErrorMsgBox(Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
							return;
						}
						// The field being edited is left out, so it cannot be chosen as its own
						// calculation source.
						if ((object)oCurrentField == oField)
						{
							continue;
						}
						ListViewItem lvi = new ListViewItem();
						lvi.SetText(new __Usual[] { oField.LabelAndType, new __Symbol("VAL") });
						lvi.SetValue(new __Usual[] { oField.FieldNo, new __Symbol("VAL") });
						oListView.AddItem(new __Usual[] { lvi });
					}
					oListView.AutoSizeColumn(oColumn);
					oListSelector.Show(new __Usual[]
					{
						3
					});
					if (oListSelector.Result == 1)
					{
						ListViewItem ilv = oListSelector.GetSelectedItem;
						// Only the control is updated here; the chosen FieldNo reaches the record
						// through the editor's save.
						oCalculateField.Control.TextValue = ilv.GetValue(new __Usual[]
						{
							new __Symbol("VAL")
						});
					}
				}
			}
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void IFDGuidButton(params __Usual[] _p_args)
	{
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}
		IfdConcept ifdConcept;
		IfdConceptInRelationship ifdConceptInRelationship;
		string cIfdGuid = "";
		IFDChooseDialog oIFDChoose = new IFDChooseDialog(new __Usual[]
		{
			__Usual.op_Implicit(this),
			__Usual.op_Implicit(oProject),
			new __Array(new __Usual[0])
		});
		oIFDChoose.Show(new __Usual[]
		{
			3
		});
		if (oIFDChoose.Result == 1)
		{
			// A choice of any other type leaves cIfdGuid empty, so the GUID control is cleared.
			if (IsInstanceOfUsual(oIFDChoose.ChoosenObject, "IFDCONCEPT"))
			{
				ifdConcept = (IfdConcept)oIFDChoose.ChoosenObject;
				cIfdGuid = ifdConcept.guid;
			}
			else if (IsInstanceOfUsual(oIFDChoose.ChoosenObject, "IFDCONCEPTINRELATIONSHIP"))
			{
				ifdConceptInRelationship = (IfdConceptInRelationship)oIFDChoose.ChoosenObject;
				cIfdGuid = ifdConceptInRelationship.guid;
			}
			oIFDGuid.Control.TextValue = cIfdGuid;
		}
	}

	public override void SetEnableByText(string[] aEnabledBy)
	{
		if (aEnabledBy != null && aEnabledBy.Length > 0)
		{
			string cEnabledBy = "";
			uint iIndex = 1u;
			// Each code is prepended, which reverses the order; the flag number is then put in
			// front. For example, {"04","03","02"} with FlagNo "01" gives "01020304".
			uint num = checked((uint)unchecked(aEnabledBy.Length));
			for (uint enabledCount = iIndex; enabledCount <= num; enabledCount = checked(enabledCount + 1u))
			{
				string text = aEnabledBy[(int)enabledCount - 1];
				cEnabledBy = text + cEnabledBy;
			}
			if (!Empty(__Usual.op_Implicit(oItem)))
			{
				FieldCache oField = (FieldCache)oItem;
				cEnabledBy = oField.FlagNo + cEnabledBy;
			}
			oEnableBy.Control.TextValue = cEnabledBy;
			return;
		}
		// A null or empty array also clears DisabledBy on the field.
		ClearEnableBy();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearCalculateButton(params __Usual[] _p_args)
	{
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			FieldCache oField = (FieldCache)oItem;
			oField.CalculateField = "";
			oCalculateField.Control.TextValue = "";
		}
	}

	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			FieldCache oField = (FieldCache)oItem;
			if (base.Load(oItem, lForceReload))
			{
				// The stored DisabledBy codes are shown, and lHasChanged is reset afterwards so
				// the freshly loaded record starts unchanged.
				SetEnableByText(oField.DisabledBy);
				lHasChanged = false;
				return true;
			}
		}
		return false;
	}

	[ClipperCallingConvention(new string[] { })]
	public override void ClearEnableBy(params __Usual[] _p_args)
	{
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			FieldCache oField = (FieldCache)oItem;
			oField.DisabledBy = new string[0];
			oEnableBy.Control.TextValue = "";
		}
	}

	[ClipperCallingConvention(new string[] { "oControlEvent" })]
	public override __Usual ListBoxSelect(params __Usual[] _p_args)
	{
		__Usual oControlEvent = __Usual._NIL;
		if (_p_args != null && _p_args.Length > 0)
		{
			oControlEvent = _p_args[0];
		}
		base.ListBoxSelect(new __Usual[]
		{
			oControlEvent
		});
		// The record is saved after every list-box selection.
		Save(new __Usual[0]);
		// When the field-type list fired, the owner is sent SETCURRENTWINDOW with this field.
		if (IVarGet(__Usual.ToObject(oControlEvent), "Control") == oFieldType.Control)
		{
			Send(new __Usual[]
			{
				this.Owner,
				new __Symbol("SETCURRENTWINDOW"),
				__Usual.op_Implicit(oItem)
			});
		}
		return __Usual._NIL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ClearIFDGuidButton(params __Usual[] _p_args)
	{
		if (!Empty(__Usual.op_Implicit(oItem)))
		{
			FieldCache oField = (FieldCache)oItem;
			oField.GUID = "";
			oIFDGuid.Control.TextValue = "";
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void EnableBy(params __Usual[] _p_args)
	{
		if (Empty(__Usual.op_Implicit(oItem)))
		{
			return;
		}
		FieldCache oEnabledField = (FieldCache)oItem;
		EnableByWindow enableBy = new EnableByWindow(new __Usual[]
		{
			__Usual.op_Implicit(this)
		});
		// The dialog tree is built from the owner's current flag, with this field's element
		// preselected.
		enableBy.FillTreeView((FlagCache)__Usual.ToObject(IVarGet(__Usual.ToObject(this.Owner), "CurrentFlag")), oEnabledField);
		enableBy.Show(new __Usual[]
		{
			3
		});
		if (enableBy.Result != 1)
		{
			return;
		}
		string[] forbiddenField = enableBy.Element;
		// An empty array means the dialog had no field-level selection, and nothing changes.
		if (forbiddenField != null && forbiddenField.Length > 0)
		{
			// This field must have field, element and group numbers before a dependency can be
			// compared or stored.
			if (Empty(oEnabledField.FieldNo) || Empty(oEnabledField.GroupElement.GroupElementNo) || Empty(oEnabledField.GroupElement.Group.GroupNo))
			{
				ErrorMsgBox(Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
				forbiddenField[0] = PadL(forbiddenField[0], 2, "0");
				forbiddenField[1] = PadL(forbiddenField[1], 2, "0");
				forbiddenField[2] = PadL(forbiddenField[2], 2, "0");
				return;
			}
			if (Empty(forbiddenField[0]) || Empty(forbiddenField[1]) || Empty(forbiddenField[2]))
			{
				ErrorMsgBox(Language.GetLang("LANG_SAVE_TO_DB_FIRST_CAPTION"), Language.GetLang("LANG_SAVE_TO_DB_FIRST_TEXT"), this);
				return;
			}
			// Index 0 holds the field code, 1 the element code and 2 the group code, because
			// Element reverses the value string. Picking the field itself is refused.
			if (forbiddenField[0] == oEnabledField.FieldNo && forbiddenField[1] == oEnabledField.GroupElement.GroupElementNo && forbiddenField[2] == oEnabledField.GroupElement.Group.GroupNo)
			{
				ErrorMsgBox(Language.GetLang("LANG_SAME_FIELD_ENABLE_CAPTION"), Language.GetLang("LANG_SAME_FIELD_ENABLE_TEXT"), this);
				return;
			}
			oEnabledField.DisabledBy = forbiddenField;
			SetEnableByText(forbiddenField);
		}
	}
}
