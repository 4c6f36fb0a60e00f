using System.Runtime.InteropServices;
using Vulcan;
using Languages;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Drawer holding the GUI elements for editing field properties.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class FieldPropDrawer : DynamicGUIDrawer
	{
		/// <summary>
		/// VO's Init(oDrawerProperties, oProject) as DynamicTabWindowEditor makes one per field property pane: the
		/// rows FieldEditorPropWindow uses, bound through oContainer to the edited field cache (a CacheAsDBRecord,
		/// whose TYPE is the type's stored code): the type, the size, the IFD GUID with its choose and clear buttons
		/// (IFDGuidButton, ClearIFDGuidButton) and the enabling field with its own (EnableBy, ClearEnableBy; the pane
		/// writes that text itself).
		/// </summary>
		public FieldPropDrawer(params Vulcan.__Usual[] args) : base(args)
		{
			__Array aTypes = new __Array();
			foreach (string cCode in new[] { "l", "d", "N", "D", "C", "R", "B", "P" })
				aTypes.Add(new __Array(new __Usual[] { Infrastructure.FieldDataTypeHelper.GetFieldDataTypeLabel(Infrastructure.FieldDataTypeHelper.GetFieldDataType(cCode)), cCode }));
			oContainer = new GUIElementDBItemContainer();
			oFieldType = new GUIElementComboBox(aTypes, __Usual._NIL, __Usual._NIL, __Usual._NIL, false);
			Add(Language.GetLang("LANG_TYPE"), oFieldType);
			oContainer.bind(__Usual.op_Implicit(oFieldType), new __Symbol("VALUE"), new __Symbol("TYPE"));
			oWidth = new GUIElementNumeric(4, 0);
			Add(Language.GetLang("LANG_WIDTH"), oWidth);
			oContainer.bind(__Usual.op_Implicit(oWidth), new __Symbol("VALUE"), new __Symbol("WIDTH"));
			oHeight = new GUIElementNumeric(4, 0);
			Add(Language.GetLang("LANG_HEIGHT"), oHeight);
			oContainer.bind(__Usual.op_Implicit(oHeight), new __Symbol("VALUE"), new __Symbol("HEIGHT"));
			oIFDGuid = new GUIElementButton("IFDGuidButton", 1);
			Add(Language.GetLang("LANG_IFD_GUID"), oIFDGuid);
			oContainer.bind(__Usual.op_Implicit(oIFDGuid), new __Symbol("TEXTVALUE"), new __Symbol("GUID"));
			oEnableBy = new GUIElementButton("EnableBy", 1);
			Add(Language.GetLang("LANG_ENABLED_BY"), oEnableBy);
		}
		public GUIElement oEnableBy;
		public GUIElement oHeight;
		public GUIElement oWidth;
		public GUIElement oFieldType;
		public GUIElementButton oIFDGuid;
		public GUIElementDBItemContainer oContainer;
	}
}
