/*
 * Builds the context-menu entries for setting a consignation status and records the status behind
 * each entry in oHM, which StatusMenuIdMap exposes. For each status it stores two keys: the menu
 * item ID returned by AddItem and the 1-based position shown as the Ctrl shortcut. Users with
 * ConsignationRights above 1 get no status items and an empty map.
 */
using Vo.ProjectLibrary;
using Vo.Library;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;

public class ConsignationMenu : Vo.ProjectLibrary.ContextMenu
{
    public ConsignationMenu(params __Usual[] args) : base(args) { }

    protected HashMap oHM = null;

    [ClipperCallingConvention(new string[] { })]
    public virtual void AddStatusMenus(params __Usual[] a)
    {
        Torvoza.Galtenix.Classes.ConsignationManager oMgr;
        __Array aMenus;
        uint amenuLength;
        uint menuIndex;
        if ((int)oProject.User.ConsignationRights > 1)
        {
            oHM = new HashMap((__Usual)1);
            return;
        }

        oMgr = (Torvoza.Galtenix.Classes.ConsignationManager)(object) oProject.ConsignationManager;
        aMenus = oMgr.ConsignationEquipmentStatusOptions;
        amenuLength = VulcanRTFuncs.Functions.ALen(aMenus);
        // The capacity is two entries per status; for example, 3 statuses give 6 keys (3 item IDs
        // plus 1, 2, 3).
        oHM = new HashMap((__Usual) checked(amenuLength*2U));
        if (amenuLength == 0U)
            return;
        // The separator is added only when at least one status exists, because the method returns
        // first on an empty list.
        oMenu.AppendItem((__Usual)(-1));
        for (menuIndex = 1U; menuIndex <= amenuLength; menuIndex = checked(menuIndex + 1U))
        {
            checked
            {
                // Labels read "<set status to>: <status>\t (Ctrl + n)"; every item gets the same
                // event symbol, so the status for a clicked item is found through its item ID in
                // oHM.
                oHM.Put(
                    (uint)this.AddItem(
                        (string)unchecked((__Usual)(Languages.Language.GetLang("LANG_SET_STATUS_TO") + ": ") +
                        aMenus.__GetElement(checked((int)menuIndex - 1)) +
                        (__Usual)"\t" +
                        (__Usual)" (Ctrl + " +
                        (__Usual)VulcanRTFuncs.Functions.AsString((__Usual)menuIndex) +
                        (__Usual)")"),
                        new __Symbol("NOTANEXISTINGMETHODTHISMUSTBECOUGHTINMENUCOMMAND"), 1, true),
                    aMenus.__GetElement((int)menuIndex - 1));
            }
            oHM.Put(menuIndex, aMenus.__GetElement(checked((int)menuIndex - 1)));
        }
    }

    public virtual HashMap StatusMenuIdMap
    {
        get
        {
            return oHM;
        }
    }
}
