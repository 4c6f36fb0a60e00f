/*
 * Supplies default settings for a record list window and a list window whose selected row can be
 * edited in a generated dialog. A double-click first runs the base handler and then calls
 * Properties. Properties copies the selected item's column values into a dialog built from the
 * window's column names and types, and writes the edited values back to the item when the dialog
 * returns 1.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Forms.Integration;

namespace ProjectLibrary
{
    /// <summary>
    /// Plain holder of list window settings; every field is public and set only by the constructor
    /// defaults or by callers.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListWindowProperties
    {
        public int nPermissionGroup;
        public int nWritePermission;
        public bool lEnableDelete;
        public bool lEnableCopy;
        public bool lEnableCopyMultiple;
        public bool lCheckboxes;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oCheckBoxColumn;
        public bool lDefaultCheckBoxValue;
        public __Symbol sDefaultAction;
        public __Symbol sDefaultView;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oDefaultGroupColumn;
        public Torvoza.Galtenix.Classes.DBRecordListColumn oDefaultTileInfoColumn;
        public string cUniqueSavedListColumnsKey;
        public bool lShowViewMenu;
        public bool lMultipleSelect;
        [ClipperCallingConvention(new string[] { })]
        public DBRecordListWindowProperties(params __Usual[] a)
        {
            // The constructor ignores its arguments and sets fixed defaults; the three column
            // fields are left null.
            this.nPermissionGroup = 888;
            this.nWritePermission = 1;
            this.lEnableDelete = false;
            this.lEnableCopy = false;
            this.lEnableCopyMultiple = false;
            this.lCheckboxes = false;
            this.lDefaultCheckBoxValue = false;
            this.sDefaultAction = new __Symbol("DOOPEN");
            this.sDefaultView = new __Symbol("REPORTVIEW");
            this.cUniqueSavedListColumnsKey = "";
            this.lShowViewMenu = false;
            this.lMultipleSelect = false;
        }
    }
    
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class PropertiesListWindow : ListWindow
    {
        /// <summary>
        /// An empty caption is replaced by a language lookup on the first Properties call and kept
        /// for later calls; both width arrays go to the dialog unchanged.
        /// </summary>
        protected string cDialogCaption;
        protected __Array aDialogElementWidths;
        protected __Array aDialogCharacterWidths;
        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
        {
            __Usual r;
            __Usual x;
            // With no argument the base handler gets NIL, so it always receives exactly one
            // element.
            if ((a != null)
                        && (a.Length > 0))
            {
                x = a[0];
            }
            else
            {
                x = __Usual._NIL;
            }
            base.ListViewMouseButtonDoubleClick(new __Usual[] {
                        x});
            // Properties runs after the base handler whatever that handler returns.
            Properties();
            r = __Usual._NIL;
            return r;
        }
        [ClipperCallingConvention(new string[] { })]
        public override __Usual Properties(params __Usual[] a)
        {
            __Usual r;
            DynamicGUIDialog oProperties;
            __Array aValues;
            __Array aLvDefaultValues;
            uint j;
            uint m;
            Vulcan.VO.ListViewItem oSelectedItem = this.GetSelectedItem();
            // With no selected item no dialog opens and the method returns a null array.
            if (!VulcanRTFuncs.Functions.Empty(oSelectedItem))
            {
                // m is the number of column field names, and each one is read from the item by its
                // symbol. The loop counts from 1 but indexes from 0, so three fields use elements
                // 0, 1 and 2.
                m = ((uint)(VulcanRTFuncs.Functions.ALen(this.aListViewColumFields)));
                aLvDefaultValues = VulcanRTFuncs.Functions.ArrayCreate(m);
                for (j = 1; (j <= m); j = (j + 1))
                {
                    aLvDefaultValues.__SetElement(oSelectedItem.GetText(new __Usual[] {
                                VulcanRTFuncs.Functions.String2Symbol(((string)this.aListViewColumFields.__GetElement((((int)(j)) - 1))))}), (((int)(j)) - 1));
                }
                if (VulcanRTFuncs.Functions.Empty(this.cDialogCaption))
                {
                    this.cDialogCaption = Torvoza.Galtenix.Language.Language.GetLang("LANG_PROPERTIES");
                }
                // The names and types arrays are passed alongside the defaults built from the
                // field list, so they line up by position.
                oProperties = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, this.cDialogCaption, this.aListViewColumNames, this.aListViewColumType, aLvDefaultValues, true, this.aDialogElementWidths, this.aDialogCharacterWidths);
                oProperties.Show(new __Usual[] {
                            3});
                // Any result other than 1 skips the write-back and returns a null array.
                if ((((DialogWindow)oProperties).Result == 1))
                {
                    aValues = oProperties.Values;
                    for (j = 1; (j <= m); j = (j + 1))
                    {
                        // Each value is stored twice: as display text converted with AsString, and
                        // as the raw value. SetItemAttributes is called once per column.
                        oSelectedItem.SetText(new __Usual[] {
                                    VulcanRTFuncs.Functions.AsString(aValues.__GetElement((((int)(j)) - 1))),
                                    VulcanRTFuncs.Functions.String2Symbol(((string)this.aListViewColumFields.__GetElement((((int)(j)) - 1))))});
                        oSelectedItem.SetValue(new __Usual[] {
                                    aValues.__GetElement((((int)(j)) - 1)),
                                    VulcanRTFuncs.Functions.String2Symbol(((string)this.aListViewColumFields.__GetElement((((int)(j)) - 1))))});
                        ((Vulcan.VO.ListView)this.oListView).SetItemAttributes(new __Usual[] {
                                    oSelectedItem});
                    }
                    // Callers receive the dialog's edited values array, in the same order as the
                    // column fields.
                    r = aValues;
                    return r;
                }
            }
            r = (__Array)null;
            return r;
        }
    }
}
