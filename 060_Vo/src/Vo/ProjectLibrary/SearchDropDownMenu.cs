/*
 * Keeps a drop-down menu in step with a manager's saved searches. The constructor stores the
 * manager and the menu to register with, then calls Build. Each Build deletes the items it added
 * last time, which it tracks in aAddedAIDS. It then appends one item per saved search, with the
 * search as cargo, and registers each item with the other menu.
 */
namespace Vo.ProjectLibrary
{
    using System;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;

    
    [StructLayout(LayoutKind.Auto, CharSet= System.Runtime.InteropServices.CharSet.Auto)]
    public class SearchDropDownMenu : global::Vo.ProjectLibrary.ContextMenu
    {
        
        protected global::Torvoza.Galtenix.Classes.Manager oManager;
        
        /// <summary>
        /// Holds the AIDs that Build added, so the next Build deletes exactly those and leaves any
        /// other items in place.
        /// </summary>
        protected global::Vulcan.__Array aAddedAIDS;
        
        protected global::Vo.ProjectLibrary._Menu oMenuToRegisterWith;

        /// <summary>
        /// VO's Init(oProject, nPermissionGroup, oManager, oMenuToRegisterWith) as the list windows'
        /// search button creates it: an empty drop-down menu filled at once with the manager's saved
        /// searches (Build), each registered with the window's menu.
        /// </summary>
        public SearchDropDownMenu(params __Usual[] args)
            : base(args.Length < 2 ? args : new __Usual[] { new global::Vulcan.__Array(new __Usual[0]), args[0], args[1] })
        {
            // The base gets an empty item array and the first two arguments; with fewer than four
            // arguments Build is skipped and the fields stay unset.
            if (args.Length < 4)
            {
                return;
            }
            this.oManager = (global::Torvoza.Galtenix.Classes.Manager)__Usual.ToObject(args[2]);
            this.oMenuToRegisterWith = (global::Vo.ProjectLibrary._Menu)__Usual.ToObject(args[3]);
            // aAddedAIDS must exist before Build runs, because Build reads its length first.
            this.aAddedAIDS = new global::Vulcan.__Array(new __Usual[0]);
            this.Build();
        }
        
        [ClipperCallingConvention(new string[] { })]
        public virtual void Build(params __Usual[] args)
        {
            uint nItem;
            uint nCount;
            nCount = global::VulcanRTFuncs.Functions.ALen(this.aAddedAIDS);
            for (nItem = 1u; nItem <= nCount; nItem = checked(nItem + 1u))
            {
                // Deletion uses the AIDs recorded by the previous run; on the first run the list
                // is empty and nothing is deleted.
                this.oMenu.DeleteItem(this.aAddedAIDS.__GetElement(checked((int)nItem - 1)));
            }
            this.aAddedAIDS = new global::Vulcan.__Array(new Vulcan.__Usual[0]);
            global::Vulcan.__Array aSearches = this.oManager.SavedSearches;
            global::Torvoza.Galtenix.Classes.SearchViewWindowResult oSearch;
            global::Torvoza.Galtenix.Classes.Action oAction;
            nCount = global::VulcanRTFuncs.Functions.ALen(aSearches);
            for (nItem = 1u; nItem <= nCount; nItem = checked(nItem + 1u))
            {
                oSearch = (global::Torvoza.Galtenix.Classes.SearchViewWindowResult) __Usual.ToObject(aSearches.__GetElement(checked((int)nItem - 1)));
                // All items share the SAVEDSEARCH symbol and differ in the search object stored as
                // cargo.
                oAction = ((global::Vo.ProjectLibrary.ContextMenu) this).AddItemWithCargo(((global::Torvoza.Galtenix.Classes.DBRecord)oSearch).Name, new __Symbol("SAVEDSEARCH"), 3, true, __Usual.op_Implicit(oSearch));
                this.oMenuToRegisterWith.RegisterItem(oAction.AID, oAction.HyperLabel);
                // Recording the AID here is what lets the next Build remove this item.
                global::VulcanRTFuncs.Functions.AAdd(this.aAddedAIDS, oAction.AID);
            }
        }
    }
}
