using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Settings bag for a record list window; the constructor fills in the defaults and ignores its
    /// args.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListWindowProperties
    {
        // DBRecordListWindow Constans
        public int nPermissionGroup;
        public int nWritePermission;
        public bool lEnableDelete;
        public bool lEnableCopy;
        public bool lEnableCopyMultiple;

        public bool lCheckboxes;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oCheckBoxColumn;
        public bool lDefaultCheckBoxValue;
        // optional properties

        public __Symbol sDefaultAction;
        public __Symbol sDefaultView;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oDefaultGroupColumn;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oDefaultTileInfoColumn;

        public string cUniqueSavedListColumnsKey;

        // Dropdown menu props

        public bool lShowViewMenu;

        public bool lMultipleSelect;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public DBRecordListWindowProperties(params __Usual[] args)
        {
            this.nPermissionGroup = 888;

            this.nWritePermission = 1;
            this.lEnableDelete = false;
            this.lEnableCopy = false;
            this.lEnableCopyMultiple = false;
            this.lCheckboxes = false;
            this.lDefaultCheckBoxValue = false;

            // Default double-click action and initial view, as symbols.
            this.sDefaultAction = new __Symbol("DOOPEN");
            this.sDefaultView = new __Symbol("REPORTVIEW");

            // Empty key by default.
            this.cUniqueSavedListColumnsKey = "";
            this.lShowViewMenu = false;
            this.lMultipleSelect = false;
        }
    }

    /// <summary>
    /// List window that edits the selected row's column values in a generated property dialog and
    /// writes accepted values back to the row.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class PropertiesListWindow : Vo.Library.ListWindow
    {
        protected string cDialogCaption;
        protected __Array aDialogElementWidths;
        protected __Array aDialogCharacterWidths;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
        {
            __Usual oE = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oE = args[0];
            }
            base.ListViewMouseButtonDoubleClick(oE);

            this.Properties();

            return __Usual._NIL;
        }

        #region "Support Methods for General Program Use"

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual __Usual Properties(params __Usual[] args)
        {
            ListViewItem Selected = this.GetSelectedItem();
            DynamicGUIDialog Dialog;
            __Array Values;
            uint LenFieldNames;
            __Array aTempValues;
            uint temp;

            if (!VulcanRTFuncs.Functions.Empty(Selected))
            {
                // aListViewColumFields, aListViewColumNames and aListViewColumType are read index
                // by index, so they are expected to line up column for column.
                LenFieldNames = VulcanRTFuncs.Functions.ALen(aListViewColumFields);
                aTempValues = VulcanRTFuncs.Functions.ArrayCreate(LenFieldNames);

                // temp runs 1-based while __GetElement and __SetElement are 0-based, hence temp -
                // 1. For example, with 3 fields, temp = 1..3 maps to elements 0..2.
                for (temp = 1; temp <= LenFieldNames; temp++)
                {
                    aTempValues.__SetElement(
                        Selected.GetText(VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields.__GetElement((int)temp - 1))),
                        (int)temp - 1);
                }

                // Only an empty caption is replaced. The localized default is stored in the field,
                // so later calls reuse it.
                if (VulcanRTFuncs.Functions.Empty(cDialogCaption))
                {
                    cDialogCaption = Languages.Language.GetLang("LANG_PROPERTIES");
                }
                Dialog = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, cDialogCaption, aListViewColumNames, aListViewColumType,
                    aTempValues, true, aDialogElementWidths, aDialogCharacterWidths);

                Dialog.Show(3);

                // Only a result of 1 writes back; any other result leaves the row untouched.
                if (Dialog.Result == 1)
                {
                    Values = Dialog.Values;

                    for (temp = 1; temp <= LenFieldNames; temp++)
                    {
                        // Value i goes back to field i, so the dialog must return values in the
                        // same order the fields were passed in.
                        __Symbol field = VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields.__GetElement((int)temp - 1));
                        // Both the display text and the typed value are updated, so the shown text
                        // and the stored value stay in step.
                        Selected.SetText(VulcanRTFuncs.Functions.AsString(Values.__GetElement((int)temp - 1)), field);
                        Selected.SetValue(Values.__GetElement((int)temp - 1), field);

                        oListView.SetItemAttributes(Selected);
                    }
                    return Values;
                }
            }
            return (__Array)null;
        }

        #endregion
    }
}
