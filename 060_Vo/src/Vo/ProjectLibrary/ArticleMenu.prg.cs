/*
 * A menu built on _Menu that adds one read-only array property, EquipmentTypeItems, which returns
 * its private backing field; the constructor passes all of its arguments straight to the base
 * menu.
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
    public class ArticleMenu : _Menu
    {
        public ArticleMenu(params Vulcan.__Usual[] args) : base(args) { }

        private __Array aEquipmentTypeItems;
        
        // Properties 
        public virtual __Array EquipmentTypeItems
        {
            get { 
                return aEquipmentTypeItems ; } 
        }

    }
}
