/*
 * Acts as the root of the system-classification tree. Its only context-menu entry, always enabled,
 * adds a classification, and it creates children through TdbSystemClassificationLevelItemFactory.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbSystemTopItem : TdbLevelItem
    {
        public TdbSystemTopItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }


        private const int CONTEXT_MENU_ADD_NEW_SYSTEM_CLASSIFICATION_NO = 1217;

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aReturn;
                aReturn = new __Array(new __Usual[] {
                    new __Array(new __Usual[] { CONTEXT_MENU_ADD_NEW_SYSTEM_CLASSIFICATION_NO, Languages.Language.GetLang("LANG_ADD_NEW_SYSTEM_CLASSIFICATION"), true })
                });
                return aReturn;
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new TdbSystemClassificationLevelItemFactory();
            }
        }

        /// <summary>
        /// Always returns false, so a caller that saves every node sees this root as unsaved, and
        /// no database row is written for it.
        /// </summary>
        public override bool Save()
        {
            // Top item - not possible to save
            return false;
        }
    }
}
