using System;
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
    public class ListItemsSubMenu : _Menu
    {
        
        protected __Array aItemIDs;
        
        protected Boolean lNext;
        
        // Properties 
        public virtual __Array ItemIds
        {
            get { 
                return aItemIDs ; } 
            set { 
                aItemIDs = value ; } 
        }
        
        public virtual Boolean NextItems
        {
            get { 
                return lNext ; } 
            set { 
                lNext = value ; } 
        }
        
        
        // Public Methods 
        /// <param name="a" />
        /// <param name="nPermissionGroup" />
        /// <param name="nPermission" />
        public virtual void RebuildFromArray(__Array a, Int32 nPermissionGroup, Int32 nPermission) 
        {
            Int32 nCounter ;
            // The items from the previous build are removed by their stored ids before new ones
            // are added.
            for (nCounter = 1; nCounter <= (Int32)ALen(aItemIDs); nCounter++)
            {
                DeleteItem(aItemIDs.__GetElement(nCounter - 1)) ;
            }
            
            aItemIDs = new __Array() ;
            for (nCounter = 1; nCounter <= (Int32)ALen(a); nCounter++)
            {
                Vo.Library.ListItemDesc oItemDesc = (Vo.Library.ListItemDesc)__Usual.ToObject(a.__GetElement(nCounter - 1)) ;
                Int32 nAID ;
                // Example: Index 7 gives id 50007. Two descriptions with the same Index get the
                // same id.
                nAID = 50000 + oItemDesc.Index ;
                // Every item sends LISTWINDOWNEXTITEM and uses the item name as both caption and
                // description.
                Torvoza.Galtenix.Classes.Action oAction = new Torvoza.Galtenix.Classes.Action(nAID, 132, 0, "", nPermission, nPermissionGroup, new Vulcan.VO.HyperLabel(new __Symbol("LISTWINDOWNEXTITEM"), oItemDesc.Name, __Usual._NIL, oItemDesc.Name)) ;
                AppendItem(__Usual.op_Implicit(oAction)) ;
                AAdd(aItemIDs, nAID) ;
            }
        }
    }
}
