/*
 * Tree node for the purchase part of a project, labelled with the project name and shown with tree
 * image 1. It has no database row of its own: Load does nothing and reports success, while Save
 * reports failure. Its children are created through PurchaseItemFactory, and its context menu
 * offers one action for adding a new tender group.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class PurchaseItem : LevelItem
    {
        public PurchaseItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }


        /// <summary>
        /// When true, the context menu is returned empty.
        /// </summary>
        private bool lPreventCreatingNewTenderGroups;

        public override Vulcan.__Array ContextMenuAIDs
        {
            get
            {
                if (lPreventCreatingNewTenderGroups)
                {
                    return new Vulcan.__Array(new Vulcan.__Usual[0]);
                }
                // Each menu entry is an array of action id, caption and a flag. The caption joins
                // the translated word for new with the lower-cased tender group label.
                return new Vulcan.__Array(new Vulcan.__Usual[] { new Vulcan.__Array(new Vulcan.__Usual[] { 1141, Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_TENDER_GROUP")), true }) });
            }
        }

        public override string TypeText
        {
            get
            {
                return Language.GetLang("LANG_PURCHASE");
            }
        }

        public override string StrId
        {
            get
            {
                return "PurchaseItem";
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                // A new factory instance is returned on every access.
                return new PurchaseItemFactory();
            }
        }

        public override string Label
        {
            get
            {
                return oProject.Name;
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            return true;
        }

        public override bool Save()
        {
            return false;
        }

        public override int TreeImageIndex
        {
            get
            {
                return 1;
            }
        }
    }
}
