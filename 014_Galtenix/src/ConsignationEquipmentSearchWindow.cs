/*
 * Lets the user search consignation equipment and list the matches. Search asks the project's
 * consignation manager for equipment matching a filter, stores the result in aItems, redraws the
 * list view and moves focus to it. SetColumns builds four parallel column arrays: field
 * descriptors, headers, widths and type codes. It then adds one column for each consignation order
 * status type. Show and OnTabKey move keyboard focus between the option window held in
 * oOptionWindow and the list view.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.VOWin32;
using Vulcan.Windows;
using Vulcan.XSharp;
using VulcanRTFuncs;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Report;
using Torvoza.Galtenix.UserFuncs;
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationEquipmentSearchWindow : ConsignationEquipmentWindow
{
	public ConsignationEquipmentSearchWindow(params Vulcan.__Usual[] args) : base(args) { }
    // Methods
    protected ConsignationEquipmentSearchOptionWindow oOptionWindow;
    
    [ClipperCallingConvention(new string[] { "oControl", "lNext" })]
    public override __Usual OnTabKey(params __Usual[] a)
    {
    	__Usual u;
        // Only the control argument is read; lNext is ignored, so Tab and Shift+Tab behave alike.
        u = ((a != null) && (a.Length > 0)) ? a[0] : __Usual._NIL;
    	// Tab pressed in the list view sends focus back to the option window. Tab pressed in any
    	// other control gets no handling here and returns NIL.
    	if (u == (__Usual) this.oListView)
        {
           ((Window) this.oOptionWindow).SetFocus(new __Usual[0]);
        }
        return __Usual._NIL;

    }

    public override void Search(ConsignationEquipmentFilter oFilter)
    {
        ConsignationManager oManager;
        oManager = (ConsignationManager) this.oProject.ConsignationManager;
        // The filtered result replaces aItems entirely, so the list always shows only the latest
        // search.
        this.aItems = oManager.GetEquipmentWithFilter(oFilter);
        this.RefreshListView(new __Usual[0]);
        // Focus moves to the list only when the window's Empty property is false, so an empty
        // result leaves focus where it was.
        if ((this.Empty ? 0 : 1) != 0)
        {
           ((Control) this.oListView).SetFocus(new __Usual[0]);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void SetColumns(params __Usual[] a)
    {
        ConsignationManager oCM;
        uint m;
        __Array u3;
        uint ul;
        string s0= "";
        // Each entry is either a plain field name (such as "BimID") or a three-element array of a
        // number, an object symbol and a field name. All four column arrays are matched by
        // position, so a column added or moved here must be added or moved at the same index in
        // the names, widths and types arrays.
        this.aListViewColumFields = new __Array(new __Usual[]
        {
            (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "TenderArticleNumber"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "TenderArticleName"
            }), (__Usual) "BimID", (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "ModelNo"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "Name"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "ModelName"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "Fabricate"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ITEM"), (__Usual) "ManufacturerName"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ROOM"), (__Usual) "RoomFunctionNumber"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ROOM"), (__Usual) "ArcitectNumber"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ROOM"), (__Usual) "UserRoomNumber"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ROOM"), (__Usual) "Name"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("INDIVID"), (__Usual) "ID"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("INDIVID"), (__Usual) "AlternativID"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("INDIVID"), (__Usual) "SerialNo"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("INDIVID"), (__Usual) "BarCode"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("INDIVID"), (__Usual) "ArticleNo"
            }), (__Usual) "OrderedQuantity", (__Usual) "Quantity", (__Usual) "Status", (__Usual) "Comment", (__Usual) "FollowUpText", (__Usual) "Owner", (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ORDER"), (__Usual) "No"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("ORDER"), (__Usual) "DeliveryDate"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("AGREEMENT"), (__Usual) "No"
            }), (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 2, (__Usual) new __Symbol("SUPPLIER"), (__Usual) "Name"
            })
        });
        // The user preference "alt-id-custom" may replace the default header of the alternative ID
        // column.
        s0 = UserPreferenceServiceExtensions.GetPreferenceValue((IUserPreferenceService) ((ProjectBase) this.oProject).AppData, "alt-id-custom");
        // Fourteenth header: if the preference is empty it uses LANG_ALT_ID, otherwise the
        // preference text, and a colon is appended either way. For example, "Asset tag" becomes
        // "Asset tag:".
        this.aListViewColumNames = new __Array(new __Usual[]
        {
            (__Usual) Language.GetLang("LANG_ARTICLE_NO"), (__Usual) (Language.GetLang("LANG_ARTICLE_NAME") + ":"), (__Usual) Language.GetLang("LANG_BIM_ID"), (__Usual) Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"), (__Usual) Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), (__Usual) (Language.GetLang("LANG_MODEL") + ":"), (__Usual) (Language.GetLang("LANG_MANUFACTURE") + ":"), (__Usual) (Language.GetLang("LANG_MANUFACTURER") + ":"), (__Usual) Language.GetLang("LANG_ROOM_FUNC_NO"), (__Usual) (Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":"), (__Usual) Language.GetLang("LANG_USERROOMNO"), (__Usual) (Language.GetLang("LANG_NAME") + ":"), (__Usual) Language.GetLang("LANG_INDIVID_ID"), (__Usual) ((((Functions.Empty((__Usual) s0) ? 0 : 1) == 0) ? Language.GetLang("LANG_ALT_ID") : s0) + ":"), (__Usual) (Language.GetLang("LANG_SERIAL_NO") + ":"), (__Usual) (Language.GetLang("LANG_BARCODE") + ":"), (__Usual) (Language.GetLang("LANG_INDIVID_NO") + ":"), (__Usual) Language.GetLang("LANG_ORDERED_QUANTITY"), (__Usual) Language.GetLang("LANG_QUANTITY_RECEIVED"), (__Usual) Language.GetLang("LANG_STATUS"), (__Usual) Language.GetLang("LANG_COMMENT"), (__Usual) Language.GetLang("LANG_FOLLOWUP"), (__Usual) Language.GetLang("LANG_OWNER"), (__Usual) Language.GetLang("LANG_ORDER"), (__Usual) Language.GetLang("LANG_DELIVERYDATE"), (__Usual) Language.GetLang("LANG_AGREEMENT"), (__Usual) Language.GetLang("LANG_SUPPLIER")
        });
        // Twenty-seven widths, one for each of the 27 fixed columns above.
        this.aListViewColumWidth = new __Array(new __Usual[]
        {
            (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 8, (__Usual) 8, (__Usual) 10, (__Usual) 10, (__Usual) 10, (__Usual) 7, (__Usual) 7, (__Usual) 7, (__Usual) 7, (__Usual) 10, (__Usual) 10, (__Usual) 7, (__Usual) 7, (__Usual) 7, (__Usual) 7, (__Usual) 7, (__Usual) 7
        });
        // Type codes by position: "PI" is the thirteenth entry (INDIVID ID), "N" are the
        // eighteenth and nineteenth (ordered and received quantity), and the rest are empty.
        this.aListViewColumType = new __Array(new __Usual[]
        {
            (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "PI", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "N", (__Usual) "N", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) "", (__Usual) ""
        });
        oCM = (ConsignationManager) this.oProject.ConsignationManager;
        u3 = oCM.ConsignationOrderStatusTypes;
        ul = Functions.ALen(u3);
        m = 1;
        // Adds one column per status type, using a 1-based counter m and index m-1. For example,
        // three status types give 27 + 3 = 30 columns. An empty status array adds nothing.
        while (m <= ul)
        {
            // Element [m-1, 0] is the first value of the status entry. It serves both as the
            // argument to the GETORDERSTATUS descriptor and as the start of the header.
            Functions.AAdd(this.aListViewColumFields, (__Usual) new __Array(new __Usual[]
            {
                (__Usual) 1, (__Usual) new __Symbol("GETORDERSTATUS"), u3.__GetElement(new int[] { checked(unchecked((int) m) - 1), 0 })
            }));
            // The header is the status value followed by the localized order word in parentheses;
            // the matching type is "C" and the width is 12.
            Functions.AAdd(this.aListViewColumNames, u3.__GetElement(new int[] { checked(unchecked((int) m) - 1), 0 }) + (__Usual) " (" + (__Usual) Language.GetLang("LANG_ORDER") + (__Usual) ")");
            Functions.AAdd(this.aListViewColumType, (__Usual) "C");
            Functions.AAdd(this.aListViewColumWidth, (__Usual) 12);
            m = checked(m + 1);
        }
    }

    [ClipperCallingConvention(new string[] { "n", "p" })]
    public override __Usual Show(params __Usual[] a)
    {
    	__Usual n; __Usual p;
        n = ((a != null) && (a.Length > 0)) ? a[0] : __Usual._NIL;
    	p = ((a != null) && (a.Length > 1)) ? a[1] : __Usual._NIL;
        // The base class shows the window first, then focus goes to the option window so the user
        // can start entering search options.
        base.Show(new __Usual[]{ n, p });
        ((Window) this.oOptionWindow).SetFocus(new __Usual[0]);
        return __Usual._NIL;

    }
}
