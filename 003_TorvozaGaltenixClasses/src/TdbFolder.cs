/*
 * Base for nodes in the TDB folder tree. Label shows the name, and the component count strings
 * default to empty until a subclass overrides them. Load and Save return false here, so a folder
 * type that is not overridden cannot be loaded or saved. GetFilesAndFoldersArray walks a folder
 * and its sub-folders depth first and builds a flat list of path and file pairs under a given base
 * path.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using static VulcanRTFuncs.Functions;

using Library;
using Torvoza.Galtenix.Library;
using Languages;

namespace Torvoza.Galtenix.Classes
{
     public class TdbFolder : LevelItem
    {
         public TdbFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
         {
         }



        protected bool lIsComponentFolder;

        public override string Label
        {
            get
            {
                return cName;
            }
        }

        public virtual string NoComponentsStr
        {
            get
            {
                return "";  
            }

        }
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            return false;
        }

        public override bool Save()
        {
            return false;
        }

        /// <summary>
        /// Each visited folder adds one entry {full path, array of its FileRecord items} to
        /// aArrayToAppend. A folder's entry is added before the entries of its sub-folders. An
        /// empty base path stops the walk and adds nothing.
        /// </summary>
        public virtual void GetFilesAndFoldersArray(string cFolder, Array aArrayToAppend)
        {

            string cFullPath = "";
            string cName_n = ""; // No baclslash


            if (Empty(cFolder))
            {
                global::Library.Functions.DebugOutput("ERROR: empty folder");
                return;
            }


            cName_n = cName;

            // Characters that Windows does not allow in file names become underscores. For
            // example, a base of C:\out with a folder named A/B:1 gives C:\out\A_B_1.
            cName_n = StrTran(cName_n, "\\", "_");
            cName_n = StrTran(cName_n, "/", "_");
            cName_n = StrTran(cName_n, ":", "_");
            cName_n = StrTran(cName_n, "?", "_");

            cName_n = StrTran(cName_n, "\"", "_");
            cName_n = StrTran(cName_n, "<", "_");
            cName_n = StrTran(cName_n, ">", "_");
            cName_n = StrTran(cName_n, "|", "_");



            cFullPath = cFolder + "\\" + cName_n;

            Array aFilesAndFolders = GetFiles();
            



            // Gå igenom elementen i denna mappen

            FileRecord oTdbFileFolder;
            Array aOnlyFiles = new Array();

            

                uint nx;
                uint nFoldersAndFiles = ALen(aFilesAndFolders);
                for (nx = 1; nx <= nFoldersAndFiles ; nx++)
                {

                    // The first pass keeps only FileRecord items, so child folders are left out of
                    // this folder's file list.
                    if (IsInstanceOfUsual(aFilesAndFolders.__GetElement((int) nx - 1), "FILERECORD"))
                    {
                        oTdbFileFolder = (FileRecord)Usual.ToObject(aFilesAndFolders.__GetElement((int)nx - 1));
                        AAdd(aOnlyFiles, __Usual.op_Implicit(oTdbFileFolder));
                    }



                }

            
                AAdd(aArrayToAppend, new Array(cFullPath, aOnlyFiles));
                




                // Gå in i undermapparna
                TdbFolder oTdbTempFolder;

                for (nx = 1; nx <= nFoldersAndFiles; nx++)
                {

                    // The second pass goes into each TDBFILEFOLDER child with this folder's full
                    // path as the new base. Items of other types are skipped.
                    if (IsInstanceOfUsual(aFilesAndFolders.__GetElement((int)nx - 1), "TDBFILEFOLDER"))
                    {
                        oTdbTempFolder = (TdbFolder)Usual.ToObject(aFilesAndFolders.__GetElement((int)nx - 1));
                        oTdbTempFolder.GetFilesAndFoldersArray(cFullPath, aArrayToAppend);
                    }



                }




        }

        public virtual string NoComponentsWithFilesStr
        {
            get
            {
                return "";
            }

        }


    }
}
