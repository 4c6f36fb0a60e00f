/*
 * Lets a user change the contact person of a tender group's supplier relation from a record list,
 * and limits deleting. Opening a record (DoOpen) and the properties command follow the same path.
 * The selected relation goes to SetContactPerson, which shows a dialog and writes the chosen
 * contact. The caller then saves the record and refreshes the list. Both actions depend on
 * oProject.User.TenderRights.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierTenderGroupRelationListWndow : DBRecordListWindow
{
    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] _p)
    {
        // Deletion goes ahead only when TenderRights is at most 1. Any higher value returns
        // without deleting anything.
        if (oProject.User.TenderRights > 1)
        {
            return;
        }
        base.Delete(new __Usual[0]);
    }
    public virtual void PropertiesMenuCommand()
    {
        Torvoza.Galtenix.Classes.TenderGroupSupplierRelation oRelation;
        // Editing is offered only when TenderRights is exactly 1. With any other value the command
        // does nothing, not even a refresh.
        if (oProject.User.TenderRights == 1)
        {
            oRelation = (Torvoza.Galtenix.Classes.TenderGroupSupplierRelation)(object)GetSelectedDBRecord(new __Usual[0]);
            if (!Functions.Empty(new __Usual((object)oRelation)))
            {
                SetContactPerson(oRelation);
                // Save runs whatever the dialog result was, so a cancelled dialog still saves the
                // record unchanged.
                oRelation.Save();
            }
            RefreshListView(new __Usual[0]);
        }
    }
    public override void DoOpen([In] Torvoza.Galtenix.Classes.DBRecord oDBRecord)
    {
        PropertiesMenuCommand();
    }
    public override void SetContactPerson([In] Torvoza.Galtenix.Classes.TenderGroupSupplierRelation oTGSR)
    {
        DynamicGUIDialog oDialog;
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(new __Usual[0]);
        GUIElementComboBox oComboBox;
        __Array aContacts;
        aContacts = Functions.AEvalA(oTGSR.Supplier.Contacts, new Codeblocks.bq());
        // Prepends a row of an empty string and null, so the combo box's first choice means no
        // contact.
        aContacts = Library.Functions.ArrayMerge(new __Array(new __Usual[1] { (__Usual)new __Array(new __Usual[2] { (__Usual)"", new __Usual((object)null) }) }), aContacts);
        oComboBox = new GUIElementComboBox(new __Usual[1] { (__Usual)aContacts });
        oDrawer.Add(new __Usual[2] { (__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTACT_PERSON"), new __Usual((object)oComboBox) });
        oDialog = new DynamicGUIDialog(new __Usual[9]
        {
            new __Usual((object)this),
            (__Usual)1,
            (__Usual)((Torvoza.Galtenix.Classes.DBRecord)oTGSR.TenderGroup).Name,
            new __Usual((object)oDrawer),
            __Usual._NIL,
            __Usual._NIL,
            (__Usual)true,
            (__Usual)(__Array)null,
            (__Usual)(__Array)null
        });
        oDialog.Show(new __Usual[0]);
        if (oDialog.Result == (__Usual)1)
        {
            // Element 0 is the combo box value. Picking the empty first row gives an empty value,
            // which clears Contact.
            if (Functions.Empty(oDialog.Values.__GetElement(0)))
            {
                oTGSR.Contact = null;
            }
            else
            {
                oTGSR.Contact = (Torvoza.Galtenix.Classes.SupplierContact)(object)__Usual.ToObject(oDialog.Values.__GetElement(0));
            }
        }
    }
}
