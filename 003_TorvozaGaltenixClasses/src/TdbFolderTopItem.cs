/*
 * Root of the file folder tree. Its StrId "TopItem" matches the ParentStrId of folders with no
 * parent, so top-level folders attach under it. It offers only the new and download-all menu
 * entries, and it builds children with the same TdbFileFolderFactory as other folders.
 */
using System;
using Vo = Vulcan.VO;
using Vulcan;
using VulcanRTFuncs;
using Library;
using Languages;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    public class TdbFolderTopItem : TdbFolder
    {
        public TdbFolderTopItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }




        public override Array ContextMenuAIDs
        {
            get
            {



                return new Array(

                
                                new Array(1280, Language.GetLang("LANG_NEW"),true),
                                new Array(1344, Language.GetLang("LANG_MIDAFEN_DOWNLOAD_ALL_FILES"), true)


                       );
            }
        }

        public override string StrId
        {
            get
            {



 
                        return "TopItem";
        
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new TdbFileFolderFactory(oProject);
            }
        }

        public override Array GetFiles(params Usual[] args)
        {


            // Only the child folders are returned, so the root never lists any files of its own.
            // An export walk starting here holds just folder entries at the top level.
            return aChildren;

        }


    }
}
