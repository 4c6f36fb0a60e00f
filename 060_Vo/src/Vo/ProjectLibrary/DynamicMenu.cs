/*
 * Fills a menu from a caller-supplied list of entries, then always ends it with the search and
 * search-next entries. BuildMenu walks the list once. Entries whose type code is 5 are read as
 * sub-arrays of AID, caption and enabled flag, and any other entry is handed to AppendItem as is.
 * A separator goes in only when at least one entry was appended.
 */
namespace Vo.ProjectLibrary
{
    using System.Runtime.InteropServices;
    using Vulcan;

    
    [StructLayout(LayoutKind.Auto, CharSet= System.Runtime.InteropServices.CharSet.Auto)]
    public class DynamicMenu : global::Vo.ProjectLibrary._Menu
    {
    	public DynamicMenu(params Vulcan.__Usual[] args) : base(args) { }
        public DynamicMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup) { }
        
        public virtual void BuildMenu(global::Vulcan.__Array aAIDs)
        {
            global::Vulcan.VO.HyperLabel oLabel;
            uint nItem;
            uint nAID;
            bool lAdded = false;
            // A null list is treated as empty, so the menu gets only the two search entries, with
            // no separator before them.
            if ((object) aAIDs == null)
            {
                aAIDs = new __Array(new __Usual[0]);
            }
            // nItem counts from 1 in the VO style, and nIndex turns it into the 0-based index that
            // __GetElement expects.
            for (nItem = 1u; nItem <= global::VulcanRTFuncs.Functions.ALen(aAIDs); nItem = checked(nItem + 1u))
            {
                int nIndex = checked((int) nItem - 1);
                if (global::VulcanRTFuncs.Functions.UsualType(aAIDs.__GetElement(nIndex)) == 5u)
                {
                    nAID = (uint) aAIDs.__GetElement(new int[] { nIndex, 0 });
                    // An AID that AppendItem rejects is skipped entirely, so it neither sets
                    // lAdded nor gets a caption.
                    if (!this.AppendItem(nAID))
                    {
                        continue;
                    }
                    // A non-empty caption replaces the caption of the AID's label; the item is
                    // re-registered and disabled, and comes back on only if the third element says
                    // so.
                    if (!global::VulcanRTFuncs.Functions.Empty(aAIDs.__GetElement(new int[] { nIndex, 1 })))
                    {
                        oLabel = (global::Vulcan.VO.HyperLabel) __Usual.ToObject(this.HyperLabel(nAID));
                        oLabel.Caption = aAIDs.__GetElement(new int[] { nIndex, 1 });
                        this.RegisterItem(nAID, oLabel);
                        this.DisableItem(nAID);
                    }
                    bool lEnabled;
                    // The enabled flag is optional: a two-element entry such as {nAID, "Text"}
                    // leaves lEnabled false, so EnableItem is not called.
                    if (global::VulcanRTFuncs.Functions.ALen((__Array) aAIDs.__GetElement(nIndex)) >= 3u && !global::VulcanRTFuncs.Functions.Empty(aAIDs.__GetElement(new int[] { nIndex, 2 })))
                    {
                        lEnabled = (bool) aAIDs.__GetElement(new int[] { nIndex, 2 });
                    }
                    else
                    {
                        lEnabled = false;
                    }
                    if (lEnabled)
                    {
                        this.EnableItem(nAID);
                    }
                    lAdded = true;
                }
                else
                {
                    if ((bool) this.AppendItem(aAIDs.__GetElement(nIndex)))
                    {
                        lAdded = true;
                    }
                }
            }
            if (lAdded)
            {
                // -1 is appended as the separator between the built items and the search entries.
                this.AppendItem(-1);
            }
            this.Add(global::Languages.Language.GetLang("LANG_SEARCH") + "\t" + "CTRL+F", new __Symbol("_SHOWSEARCHBOX"), 888, true, 888);
            this.Add(global::Languages.Language.GetLang("LANG_SEARCH_NEXT") + "\t" + "F3", new __Symbol("SEARCHNEXT"), 888, true, 888);
        }
    }
}
