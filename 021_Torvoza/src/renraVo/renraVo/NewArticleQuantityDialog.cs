/*
 * Commits a multi-item detail dialog, and saves only when something has changed. With checkboxes,
 * each row of aGUIElementBindings is read as checkbox, GUI element, control property name and item
 * property name. For every ticked checkbox, the named property is read from its control and copied
 * into the named property of every item in aItems, and AfterSaveToItems then runs once. Without
 * checkboxes, the container saves to its single item and AfterSaveToItem follows. In both cases,
 * and also when nothing changed, the dialog ends with 1.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

namespace renraVo.renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class NewArticleQuantityDialog : MultipleDBItemDetailDialog
    {
        #region  Methods

        [ClipperCallingConvention]
        public override void OK(params __Usual[] a)
        {
            if (lHasChanged)
            {
                if (lWithCheckBoxes)
                {
                    uint temp = ALen(aGUIElementBindings);
                    for (uint i = 1; i <= temp; i = checked(i + 1))
                    {
                        GUIElementLogical oCheckbox = (GUIElementLogical)__Usual.ToObject(aGUIElementBindings[(int)(i - 1), 0]);
                        // Rows whose checkbox is empty are skipped, as are rows whose checkbox is
                        // not ticked.
                        if (!Empty(oCheckbox) && (bool)oCheckbox.Value)
                        {
                            GUIElement oGui = (GUIElement)__Usual.ToObject(aGUIElementBindings[(int)i - 1, 1]);
                            Control oCtrl = oGui.Control;
                            __Usual uValue = IVarGet(oCtrl, (string)aGUIElementBindings[(int)i - 1, 2]);

                            uint tempValue2 = ALen(aItems);
                            for (uint c = 1; c <= tempValue2; c = checked(c + 1))
                            {
                                DBItem item =
                                    (DBItem)__Usual.ToObject(aItems[(int)(c - 1)]);
                                IVarPut(item, (string)aGUIElementBindings[(int)i - 1, 3], uValue);
                            }
                        }
                    }

                    this.AfterSaveToItems(aItems);
                }
                else
                {
                    this.oContainer.SaveToItem(this.oContainer.Item);
                    this.AfterSaveToItem(oContainer.Item);
                }
            }
            this.EndDialog(1);
        }

        /// <summary>
        /// Both hooks are empty here, so subclasses can override them to act after saving.
        /// </summary>
        public override void AfterSaveToItem(DBRecord oItem)
        {
        }

        public override void AfterSaveToItems(__Array aItems)
        {
        }

        #endregion  Methods
    }
}
