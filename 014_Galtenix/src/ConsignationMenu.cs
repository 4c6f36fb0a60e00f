using System.Windows.Forms;
using Vo;
using Vo.VOAPI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO; 

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationMenu : Vo.ProjectLibrary.ContextMenu
{        
    protected Vo.Library.HashMap oHM;
    
    [Vulcan.Internal.ClipperCallingConvention(new string[] {})]
    public override void AddStatusMenus(params Vulcan.__Usual[] a)
    {        
        uint i;
        // Users with ConsignationRights above 1 get no status items, only an empty map.
        if ((int)oProject.User.ConsignationRights > 1)
        {
            oHM = new Vo.Library.HashMap(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });            
        }
        else
        {
            ConsignationManager oCM = (ConsignationManager)(object)oProject.ConsignationManager;
            Vulcan.__Array aData = oCM.ConsignationEquipmentStatusOptions;
            uint nCount = VulcanRTFuncs.Functions.ALen(aData);
            // Reserve double the space, because 1 is used by the text, and 1 is used for the status
            oHM = new Vo.Library.HashMap(new Vulcan.__Usual[] { (Vulcan.__Usual)(2*nCount) });
            if (0 != nCount)
            {
                // A separator comes before the status items, and only when there is at least one
                // option.
                this.oMenu.AppendItem(new Vulcan.__Usual[] { (Vulcan.__Usual)(-1) });
                for ( i = 1; i <= nCount; i++ )
                {
                    // The symbol names no real method, so choosing the item must be handled in
                    // MenuCommand through this map.
                    oHM.Put((uint)this.AddItem((string)((Vulcan.__Usual)(Language.GetLang("LANG_SET_STATUS_TO") + ": ") 
                        + aData.__GetElement((int)i - 1) 
                        + (Vulcan.__Usual) "\t" + (Vulcan.__Usual)" (Ctrl + " + (Vulcan.__Usual)VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)i)
                        + (Vulcan.__Usual) ")"), new Vulcan.__Symbol("NOTANEXISTINGMETHODTHISMUSTBECOUGHTINMENUCOMMAND"), 1, true), aData.__GetElement((int)i - 1));
                    // Save also the text.
                    oHM.Put(i, aData.__GetElement((int)i - 1));
                }
            }
        }
     }
     // Make it into a read-only property
    public override Vo.Library.HashMap StatusMenuIdMap { get { return oHM; }}
}
