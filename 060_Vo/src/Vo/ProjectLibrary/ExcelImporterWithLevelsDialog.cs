using System;
using System.Linq;
using Vulcan;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Dialog to import rooms from an Excel file
    /// </summary>
    public abstract class ExcelImporterWithLevelsDialog : ExcelUpdaterDialog
    {
        protected __Array aLevelAttribs;
        protected ImportAttribute oRoomQuantityAttrib;
        protected __Array aCurrentLevels;
        protected LevelItem oCurrentLevel;
        protected LevelItem oLastValidLevel;
        protected LevelItem oTopLevel;
        protected LevelItemFactory oLevelFactory;
        protected int nCurrentId;
        protected string cErrMsgUnableToAddLevelBecauseHasItems = "Level has items - unable to create level";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oOwner">Owner window</param>
        /// <param name="oProject">Current project</param>
        public ExcelImporterWithLevelsDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject, true) 
        {     
        }

        /// <summary>The same dialog owned by a VO window (014's room importer, which ProjectWindow opens), modal as above.</summary>
        public ExcelImporterWithLevelsDialog(Vulcan.VO.Window oOwner, Project oProject) : base(oOwner, oProject, true)
        {
        }

        /// <summary>
        /// Add level atributes. If there are x many levels, the new atributes are tied to the i'th levels. 
        /// For instance, if there are 4 levels, the new atributes are tied to the NO and NAME properties of level 1, 
        /// the NO and NAME properties of level 2, NO and NAME properties of level 3, and NO and NAME properties of level 4.
        /// </summary>
        /// <param name="aLevelNames">Array with names of levels for each level atribute to be added</param>
        public virtual void _AddLevelAttribs(__Array aLevelNames)
        {
            aLevelAttribs = new __Array();
            for (uint i = 1; i <= ALen(aLevelNames); i++)
            {
                var oLNo = new CustomImportAttribute(aLevelNames[i - 1] + " (" + Language.GetLang("LANG_NO") + ")", oProject);
                var oLName = new CustomImportAttribute(aLevelNames[i - 1] + " (" + Language.GetLang("LANG_NAME") + ")", oProject);
                // Only the first level is mandatory; deeper levels may be left out of the import.
                if (i == 1)
                {
                    oLNo.IsMandatory = true;
                    oLName.IsMandatory = true;
                }
                AAdd(aLevelAttribs, __Usual.op_Implicit(oLNo));
                AAdd(aLevelAttribs, __Usual.op_Implicit(oLName));
                AAdd(aCustomAttributes, __Usual.op_Implicit(oLNo));
                AAdd(aCustomAttributes, __Usual.op_Implicit(oLName));
            }
            // One slot per level, holding the level last resolved at that depth so following rows
            // can use it as a parent.
            aCurrentLevels = ArrayNew(ALen(aLevelNames));
        }

        /// <summary>
        /// Read/increment current id for new level
        /// </summary>
        /// <param name="cSequenceName">Name of seqence used for id autoincrement</param>
        /// <returns>true is successfull, false in case of errors</returns>
        public virtual bool _ReadCurrentId(string cSequenceName)
        {
            var oSQLQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(cSequenceName));
            if (!oSQLQuery.Success)
            {
                oSQLQuery.Close();
                return false;
            }
            // nextval both reads and advances the sequence, so each call reserves a new id even if
            // it is never used.
            nCurrentId = (int)oSQLQuery.FieldGet(1);
            oSQLQuery.Close();
            return true;
        }

        /// <summary>
        /// Set current sequence for id
        /// </summary>
        /// <param name="cSequenceName">Name of seqence used for id autoincrement</param>
        /// <returns>true is successfull, false in case of errors</returns>
        public virtual bool _SetCurrentId(string cSequenceName)
        {
            // setval writes nCurrentId back so that ids handed out locally during the import are
            // not issued again by the sequence.
            var oSQLQuery = new SQLQuery(oProject.Connection, "SELECT setval(?,?)", new __Array(cSequenceName, nCurrentId));
            if (!oSQLQuery.Success)
            {
                oSQLQuery.Close();
                return false;
            }
            oSQLQuery.Close();
            return true;
        }

        /// <summary>
        /// Read all levels from row
        /// </summary>
        /// <param name="aRowData">Excel row</param>
        public virtual bool _ReadLevels(__Array aRowData)
        {
            string cNo = ""; string cName;
            uint nLen = ALen(aLevelAttribs);
            uint nLevel = 0;
            for (uint i = 1; i <= nLen; i += 2)
            {
                // Level attributes sit in No/Name pairs, so the No attribute of a level is at an
                // even offset and its Name attribute is the next entry.
                ImportAttribute oImportAttribHlcNo = (global::Torvoza.Galtenix.Classes.ImportAttribute)__Usual.ToObject(aLevelAttribs[i - 1]);
                // Stop at the first skipped level
                if (!oImportAttribHlcNo.IncludeInImport) break;
                nLevel++;
                //Peek next attrib in list which should match the current level (could be NG but NOT part of import)
                ImportAttribute oImportAttribHlcName = (global::Torvoza.Galtenix.Classes.ImportAttribute)__Usual.ToObject(aLevelAttribs[i + 1 - 1]);
                cNo = FromExcelToString(aRowData[oImportAttribHlcNo.DataColInRow - 1]);
                cName = oImportAttribHlcName.IncludeInImport ? FromExcelToString(aRowData[oImportAttribHlcName.DataColInRow - 1]) : "";
                // Process HLC?
                if (!Empty(cNo))
                {
                    LevelItem oParentLevel;
                    if (nLevel == 1)
                    {
                        oParentLevel = oTopLevel;
                    }
                    else
                    {
                        // aCurrentLevels is indexed by level, so the parent of level n is the
                        // level found or created for level n-1, possibly on an earlier row.
                        oParentLevel = (LevelItem)__Usual.ToObject(aCurrentLevels[nLevel - 1 - 1]);
                        if (Empty(__Usual.op_Implicit(oParentLevel)))
                        {
                            oLogger.LogErr("Unable to find all parent levels - aborting");
                            return false;
                        }
                    }
                    // Look up HLC in parent's children
                    int nChild = (int)AScan(oParentLevel.Children, (Codeblock)new LevelNumberMatcher(cNo));
                    LevelItem oLevel;
                    if (nChild > 0)
                    {
                        // Current level found as child of parent
                        oLevel = (LevelItem)__Usual.ToObject(oParentLevel.Children[nChild - 1]);
                    }
                    else
                    {
                        // Not found, create child item
                        if (oParentLevel.NoMembers > 0)
                        {
                            // Parent has items, but id does not match this one - force skipping this record
                            oLogger.LogErr(cErrMsgUnableToAddLevelBecauseHasItems);
                            // Returning true with oCurrentLevel set to null tells the caller to
                            // skip this row without aborting.
                            oCurrentLevel = null;
                            return true;
                        }
                        oLevel = (LevelItem)oLevelFactory.CreateChild(__Usual.op_Implicit(oParentLevel), __Usual.op_Implicit(oProject), 0);
                        if (Empty(__Usual.op_Implicit(oLevel)))
                        {
                            oLogger.LogErr("Unable to create level - aborting");
                            return false;
                        }
                        oLevel.Name = cName;
                        if (IsAssign(oLevel, "NUMBER"))
                        {
                            IVarPut(oLevel, "NUMBER", cNo);
                        }
                        if (!oLevel.Save())
                        {
                            return false;
                        }
                        // The new child is appended only after a successful save, so later rows
                        // with the same number find it through AScan instead of creating a
                        // duplicate.
                        oParentLevel.AppendChild(oLevel);
                    }
                    aCurrentLevels[nLevel - 1] = __Usual.op_Implicit(oLevel);
                    oCurrentLevel = oLevel;
                    oLastValidLevel = oLevel;
                }
            }
            // Use the most detailed level found
            oCurrentLevel = oLastValidLevel;
            return true;
        }

        /// <summary>
        /// Validate all import attributes
        /// </summary>
        /// <param name="aAttribs">Attribute array</param>
        /// <returns>true/false if all attributes was set up correctly</returns>
        public override bool _ValidateImportAttributes(__Array aAttribs)
        {
            // The base validation runs first so its errors are marked as well, even when the level
            // check also fails.
            bool okGeneral = base._ValidateImportAttributes(aAttribs);
            bool ok = true;
            // Check if all level attributes are specified correctly (not left out)
            __Array aTemp = new __Array();
            uint nLen = ALen(aLevelAttribs);
            for (uint i = 1; i <= nLen; i++)
            {
                ImportAttribute oAttrib = (global::Torvoza.Galtenix.Classes.ImportAttribute)__Usual.ToObject(aLevelAttribs[i - 1]);
                // Excluded attributes are collected until an included one follows, at which point
                // they form a gap and are all marked as errors. Excluded attributes at the end are
                // allowed.
                if (!oAttrib.IncludeInImport)
                {
                    AAdd(aTemp, __Usual.op_Implicit(oAttrib));
                }
                // Skipped attributes followed by an included one - mark errors
                else if (!Empty(aTemp))
                {
                    uint nTempLen = ALen(aTemp);
                    for (uint j = 1; j <= nTempLen; j++)
                    {
                        oAttrib = (global::Torvoza.Galtenix.Classes.ImportAttribute)__Usual.ToObject(aTemp[j - 1]);
                        oAttrib.MarkError();
                    }
                    ok = false;
                    aTemp = new __Array();
                }
            }
            return okGeneral && ok;
        }

        /// <summary>
        /// Codeblock matching a level by its number, ignoring case
        /// </summary>
        private sealed class LevelNumberMatcher : Codeblock
        {
            private readonly string cNo;

            internal LevelNumberMatcher(string cNo) : base(1)
            {
                this.cNo = cNo;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                __Usual x = Codeblock._BlockArg(aArgs, 0);
                // The comparison is case-insensitive, so "a1" and "A1" resolve to the same level.
                return (__Usual)(((string)IVarGet(__Usual.ToObject(x), "Number")).ToUpper() == cNo.ToUpper());
            }
        }
    }
}
