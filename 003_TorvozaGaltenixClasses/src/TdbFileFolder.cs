/*
 * Folders of the TDB file tree stored in tdb_file_folder, and the factory that builds them. The
 * factory loads folders, reusing any instance the project's TdbManager already holds. It also
 * creates a new child folder with the next free default name and saves it straight away. A folder
 * tracks lNew, lDeleted and lHasChanged, and Save writes the matching INSERT, DELETE or UPDATE.
 * GetFiles mixes child folders with the folder's file records, and both the context menu and
 * TdbFolder's export walk rely on that mix.
 */
using System;
using Languages;
using Torvoza.Galtenix.Library;
using Library;

using Vulcan;
using VulcanRTFuncs;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes


{
    using Language = Languages.Language;
    public class TdbFileFolder : TdbFolder
    {
        /// <summary>
        /// The parent id is kept in nParentID. An empty parent id makes the folder a top-level one,
        /// as ParentStrId shows.
        /// </summary>
        public TdbFileFolder(int nId, int nParentId, string cName, bool lIsComponentFolder, Project oProject) : base(nId, cName, oProject)
        {
            this.nParentID = nParentId;
            this.lIsComponentFolder = lIsComponentFolder;
        }



        
        protected int nPosition;

        public override LevelItem AppendChild(LevelItem oItem)
        {
            // AScanExact returns 0 when the item is not in aChildren, so appending the same item
            // twice leaves one entry. The item is returned either way.
            if(AScanExact(aChildren, __Usual.op_Implicit(oItem)) == 0)
            {
                base.AppendChild(oItem);
            }
            return oItem;
        }
        public override Array ContextMenuAIDs
        {
            get
            {


                bool lDeletable;
                lDeletable = true;

                

                // Delete is enabled only when the folder has no children and GetFiles returns
                // nothing. GetFiles includes aChildren, so the second check on its own would also
                // cover child folders.
                if (ALen(aChildren) != 0 || ALen(GetFiles()) != 0)
                {
                    lDeletable = false;
                }


                return new Array(

                                new Array(1280, Language.GetLang("LANG_NEW"), true),
                                new Array(1282, Language.GetLang("LANG_EDIT"), true),
                                new Array(1281, Language.GetLang("LANG_DELETE"), lDeletable),
                                new Array(1344, Language.GetLang("LANG_MIDAFEN_DOWNLOAD_ALL_FILES"), true)
                                
                
                    );




            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new TdbFileFolderFactory(oProject);
            }
        }

        public virtual bool IsComponentFolder
        {
            get
            {
                return lIsComponentFolder;
            }
            set
            {
                // lHasChanged is set only on a real change, so Save skips the UPDATE when the same
                // value is assigned again.
                if (value != lIsComponentFolder)
                {
                    lHasChanged = true;
                    lIsComponentFolder = value;
                }
            }
        }

        /// <summary>
        /// The new file record has id 0 and points to this folder and the project's file service
        /// manager. It is not saved here.
        /// </summary>
        public override FileRecord NewFile(params Usual[] args)
        {
            FileServiceManager oFSM = oProject.FileServiceManager;

            TdbFolderFile oNewFile = new TdbFolderFile(0, this, oProject) { FileServiceManager = oFSM };


            return oNewFile;
        }

        /// <summary>
        /// The result puts child folder objects first, then the FileRecord items found for this
        /// folder. Callers tell the two kinds apart by type.
        /// </summary>
        public override Array GetFiles(params Usual[] args)
        {
            return global::Library.Functions.ArrayMerge(aChildren, new GetTdbFilesForFolderManager(this, oProject) { TdbItem = this }.GetFiles());
        }

        public override string ParentStrId
        {
            get
            {
                // A parent id of 0 maps to "TopItem", the StrId of TdbFolderTopItem, so top-level
                // folders sit under that item.
                if (Empty(nParentID))
                {
                    return "TopItem";
                }
                else
                {
                    return AsString(nParentID);
                }
            }
        }

        public virtual int Position
        {
            get
            {
                return nPosition;
            }
            set
            {
                if (value != nPosition)
                {
                    lHasChanged = true;
                    nPosition = value;
                }
            }
        }

        /// <summary>
        /// Returns true with no database call when nothing is pending. lNew is checked before
        /// lDeleted, so a folder that is both new and deleted is inserted.
        /// </summary>
        public override bool Save()
        {
            Vo.Library.SQLQuery oSQLQuery;

            if ((lNew))
            {
                // The id is taken from the sequence before the INSERT so the object already knows
                // its own folder_id. position is not part of the INSERT.
                oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT nextval(?)", new Array("tdb_file_folder_folder_id_seq"), false);
                nID = oSQLQuery.FieldGet(1);

                // The last argument holds one flag for each bound parameter, in the same order as
                // the parameters.
                oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO tdb_file_folder (folder_id, name, parent_folder, project_id,component_folder) VALUES (?,?,?,?,?)", new Array(nID, cName, nParentID, oProject.Number, lIsComponentFolder), new Array(false, false, true, false, false));
                

            }
            else if (lDeleted)
            {
                oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM tdb_file_folder WHERE folder_id=?", new Array(nID), false);



            }
            else if (lHasChanged)
            {
                oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE tdb_file_folder SET name=?, parent_folder=?, position=?, component_folder=? WHERE folder_id=?", new Array(cName, nParentID, nPosition, lIsComponentFolder, nID), new Array(false, true, true, false, false));



            }
            else
            {
                return true;
            }



            // The state flags are cleared only on success. After a failure they stay set, so the
            // next Save tries the same statement again.
            if ((oSQLQuery.Success))
            {
                oSQLQuery.Close();
                lNew = false;
                lDeleted = false;
                lHasChanged = false;

                return true;
            }
            else
            {
                oSQLQuery.Close();
                return false;
            }




        }

        public override string StrId
        {
            get
            {
                return AsString(nID);
            }
        }

        public override int TreeImageIndex
        {
            get
            {
                if (lIsComponentFolder)
                {
                    return 1;
                }
                else
                {
                    return 1;
                }
            }
        }

    }
    
    
    
    /// <summary>
    /// Builds TdbFileFolder items from tdb_file_folder rows and creates new child folders. Query
    /// chooses between all of the project's folders and only component folders.
    /// </summary>
    public class TdbFileFolderFactory : LevelItemFactory
    {
        public TdbFileFolderFactory(Project oProject) : base(oProject)
        {
        }



        
        protected bool lGetOnlyComponentFolders;
        /// <summary>
        /// A NIL query yields null instead of an item.
        /// </summary>
        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            if (Empty(__Usual.op_Implicit(oQuery)))
            {
                return null;
            }
            else
            {
                TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
                TdbFileFolder oItem;
                
                

                // If the TdbManager already holds this folder_id, that object is returned as it
                // is, so each folder row maps to one object per manager.
                oItem = oTdbManager.GetFolder(global::Library.Functions.FromDBToDword(oQuery.FieldGetByName("folder_id")));

                if (!Empty(__Usual.op_Implicit(oItem)))
                {
                    return oItem;
                }

                oItem = new TdbFileFolder(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("folder_id")),
                                          global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent_folder")),
                                          global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
                                          global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("component_folder")),
                                          oProject);
                oItem.Position = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("position"));
                                        
                



                // New folders are registered with the manager so that later loads of the same row
                // reuse them.
                oTdbManager.AddFolder(oItem);

                return oItem;
            }   
        }

        /// <summary>
        /// Arguments by position: parent folder, project, and a type value.
        /// </summary>
        public override LevelItem CreateChild(params Usual[] args)
        {
            Usual oParent = default(Usual);
            Usual oProject = default(Usual);
            Usual nType = default(Usual);
            if (args != null && args.Length > 0)
            {
                oParent = args[0];
                if (args.Length > 1)
                {
                    oProject = args[1];
                    if (args.Length > 2)
                    {
                        nType = args[2];
                    }
                }
            }

            
            Vo.Library.SQLQuery oSQLQuery;
            string cQuery = "";
            string cnewName = "";
            string nNo = "";

            TdbFolder oTdbParent = (TdbFolder) Usual.ToObject(oParent);
            cnewName = Language.GetLang("LANG_MIDAFEN_NEW_FOLDER");

            // name_exists is 1 when a sibling has exactly the default name. name_no is the largest
            // text captured by the digit group after the default name, compared as text.
            cQuery = "SELECT max(case when name = ? then 1 else 0 end) as name_exists, max(substring(name FROM ?)) as name_no " +
                      "FROM tdb_file_folder sub WHERE sub.parent_folder";
            // When the parent has an empty id the comparison uses IS instead of =, because = never
            // matches a NULL parent_folder.
            if (Empty(oTdbParent.ID))
            {
                cQuery = cQuery + " IS ?";
            }
            else
            {
                cQuery = cQuery + "=?";
            }



            oSQLQuery = new Vo.Library.SQLQuery(this.oProject.Connection,  cQuery,new Array(cnewName,cnewName+"([0-9]*)", oTdbParent.ID), true);
            
            if ((oSQLQuery.Success == false))
            {
                oSQLQuery.Close();
                return null;
            }

            global::Library.Functions.DebugOutput(oSQLQuery.FieldGetByName("name_exists"));
            // Example with default name X: if siblings X and X3 exist, name_no is "3" and the new
            // name is X4. If only X exists, the capture is empty and the name becomes X1. If X
            // does not exist, X is used as it is.
            if (global::Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("name_exists")) == 1)
            {
                nNo = (string) oSQLQuery.FieldGetByName("name_no");

                global::Library.Functions.DebugOutput(nNo);

                if (Empty(nNo))
                {
                    cnewName = cnewName + "1";
                }
                else
                {
                    cnewName = cnewName + AsString(Val(nNo) + 1);
                }

            }

            oSQLQuery.Close();

            // The new folder is never a component folder. Marking it new makes Save insert it at
            // once.
            TdbFileFolder oTdbFileFolder = new TdbFileFolder(0, oTdbParent.ID, cnewName, false, (Project)__Usual.ToObject(oProject));
            oTdbFileFolder.IsNew = true;

            // A failed save returns null, so the caller gets no unsaved folder.
            if ((oTdbFileFolder.Save()))
            {
                return oTdbFileFolder;
            }
            else
            {
                return null;
            }





        }
        /// <summary>
        /// Write-only switch that decides which SELECT the Query property returns.
        /// </summary>
        public virtual bool GetOnlyComponentFolders
        {
            set
            {
                lGetOnlyComponentFolders = value;
            }
        }

        /// <summary>
        /// Both queries take the project id as their only parameter and sort by position, then by
        /// name.
        /// </summary>
        public override string Query
        {

            get
            {
                if (lGetOnlyComponentFolders)
                {
                    return "SELECT * FROM tdb_file_folder WHERE project_id=? AND component_folder IS TRUE ORDER BY position, name";
                }
                else
                {
                    return "SELECT * FROM tdb_file_folder WHERE project_id=? ORDER BY position, name";
                }
            }
        }
    }
}
