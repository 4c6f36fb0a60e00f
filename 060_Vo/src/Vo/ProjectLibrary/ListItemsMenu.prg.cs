/*
 * A menu that keeps a sub-menu in a field typed as the general _Menu. The SubMenu getter casts
 * that field to ListItemsSubMenu, so if a derived class stores another menu type there directly,
 * reading SubMenu throws an invalid cast exception.
 */
using System.Windows.Forms;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan;

using Languages;
using Library;
namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ListItemsMenu : _Menu
    {
    	public ListItemsMenu(params Vulcan.__Usual[] args) : base(args) { }
        // Protected Fields 
        
        protected _Menu oSubMenu;
        
        // Properties 
        public virtual ListItemsSubMenu SubMenu
        {
            get { 
                return (ListItemsSubMenu)oSubMenu ; } 
            set { 
                oSubMenu = value ; } 
        }
    }
}
