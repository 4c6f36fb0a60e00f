/*
 * Models one folder-like level in the report tree, backed by a row of the report_level table. Load
 * fills description, built-in flag and parent from a query row and clears the change flag. Save
 * writes the level back according to its state flags: insert when new, delete when marked deleted,
 * update when changed, and nothing for built-in levels. Remove refuses while the level has
 * children, SubLevels lists only children that are not reports, and ContextMenuAIDs offers new,
 * edit and delete entries.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Library;
using Torvoza.Galtenix.SQL;
using Languages;
using Vo.Library;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	public class ReportLevel : LevelItem
	{
		/// <summary>
		/// Menu ids returned by ContextMenuAIDs for the new, edit and delete entries.
		/// </summary>
		private const int MenuNewLevel = 1365;
		private const int MenuEditLevel = 1367;
		private const int MenuDeleteLevel = 1366;

        /// <summary>
        /// True for levels shipped as built in; these cannot be edited or saved.
        /// </summary>
        protected bool lBuiltIn;
        protected int nImageIndex;
        protected int nSelectedImageIndex;
        protected String cDescription = "";

        public ReportLevel(int nId, String cName, Project oProject):base(nId,cName,oProject) 
		{
			lBuiltIn = false;
		}

        public override LevelItemFactory Factory 
        {
			get
            {
                LevelItemFactory result = new ReportLevelFactory(oProject); return result;
            }
		}

        public override String Label 
        {
			get
            {
                String result = cName; return result;
            }
		}

        /// <summary>
        /// Name and id are not read here; they come through the constructor. Clearing lHasChanged
        /// keeps the values just loaded from counting as a user edit.
        /// </summary>
        public override bool Load(SQLQuery oQuery) 
        {
			cDescription = Functions.FromDBToString(oQuery.FieldGetByName("description"));
			lBuiltIn = Functions.FromDBToLogic(oQuery.FieldGetByName("built_in"));          
			nParentID = Functions.FromDBToInt(oQuery.FieldGetByName("parent"));
            lHasChanged = false;
			return true;       
        }

        public override bool Remove() 
        {
			bool result;
			// A level that still has children is not removed; an error box is shown and false is
			// returned.
			if (HasChildren) 
            {
                Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_REPORT_LEVEL_HAS_CHILDREN"), null);
				result = false;
			}
			else
				result = base.Remove();
			return result;
		}

        public override int TreeImageIndex 
        {
			get
            {
                int result = nImageIndex; return result;
            }
			set 
            {
                nImageIndex = value;
            }
		}


		public override int TreeSelectedImageIndex 
        {
			get
            {
                int result = nSelectedImageIndex; return result;
            }
			set 
            {
                nSelectedImageIndex = value;
            }
		}

        public override bool Editable 
        {
			get
            {
                bool result;
                if (lBuiltIn==true)
					result = false;
				else
					result = true;
				return result;
			}
		}

        /// <summary>
        /// Built-in levels return false without touching the database. Otherwise a new level is
        /// inserted, a deleted level is deleted, and a changed one is updated, checked in that
        /// order; any failed statement closes its query and returns false.
        /// </summary>
        public override bool Save() 
        {
            bool result;
           

            if (lBuiltIn)
            {
                result = false;
            }
            else
            {
                if (this.lNew)
                {
                    SQLQuery query = new SQLQuery(oProject.Connection, "INSERT INTO report_level (name, parent, description, built_in) VALUES (?,?,?,?) RETURNING level_id", new Array(new Usual[] { cName, nParentID, cDescription, lBuiltIn }), __Usual.op_Implicit((object)null), new Array(new Usual[] { false, true, true, false }));

                    if (!query.Success)
                    {
                        query.Close();
                        return false;
                    }

                    // The INSERT ends with RETURNING level_id, so the first field of the result is
                    // the new id; lNew is then cleared so a later Save updates instead of
                    // inserting again.
                    this.nID = (int)query.FieldGet(1);
                    lNew = false;
                    query.Close();
                }
                else
                {
                    if (lDeleted)
                    {
                        SQLQuery query = new SQLQuery(oProject.Connection, "DELETE FROM report_level WHERE level_id=?", new Array(new Usual[] { this.nID }), __Usual.op_Implicit((object)null), false);
                        if (!query.Success)
                        {
                            query.Close();
                            return false;
                        }
                        query.Close();
                        return true;
                    }
                    else if (lHasChanged)
                    {
                        // built_in is not part of the UPDATE, so saving never changes that column
                        // for an existing row.
                        SQLQuery query = new SQLQuery(oProject.Connection, "UPDATE report_level SET name=?, parent=?, description=? WHERE level_id=?", new Array(new Usual[] { cName, nParentID, cDescription, nID }), __Usual.op_Implicit((object)null), new Array(new Usual[] { false, true, true, false }));
                        if (!query.Success)
                        {
                            query.Close();
                            return false;
                        }
                        query.Close();
                        // The flag is reset only after a successful update, so a failed Save
                        // leaves the level marked as changed.
                        lHasChanged = false;
                    }
                }
                result = true;
            }

            return result;
        }

        public virtual String Description 
        {
			get
            {
                return cDescription;
			}
			set 
            {
				// Assigning the same text again raises no Description change event.
				if (!Functions.StrEquals(cDescription, value))
				{
					cDescription = value;
					OnPropertyChanged("Description");
				}
			}
		}

        public virtual bool BuiltIn 
        {
			get
            {
                bool result = lBuiltIn;
				return result;
			}
		}

        /// <summary>
        /// aChildren is 1-based for ALen, while __GetElement takes a 0-based index, hence i-1.
        /// Children that are instances of REPORT are skipped, so only sub-levels are returned, e.g.
        /// two levels and three reports give a two-element array.
        /// </summary>
        public virtual object[] SubLevels 
        {
			get
            {
                object[] result;
                Array aLevels = new Array(new Usual[0]);
                int nCount = (int)VulcanRTFuncs.Functions.ALen(aChildren);

                for (int i=1; i<=nCount; i++)
					if (!VulcanRTFuncs.Functions.IsInstanceOf(Usual.ToObject(aChildren.__GetElement(i-1)), "REPORT"))
						VulcanRTFuncs.Functions.AAdd(aLevels, aChildren.__GetElement(i-1));
				result = Functions.ToDotNetArray(aLevels);
                return result;
			}
		}

        /// <summary>
        /// Each menu entry is a three-element array: menu id, localized label and true.
        /// </summary>
        public override Array ContextMenuAIDs 
        {
			get 
            {
				Array result;
				
				Array aContextMenu = new Array(new Usual[0]);
				
				VulcanRTFuncs.Functions.AAdd(aContextMenu, new Array(new Usual[] { MenuNewLevel, Language.GetLang("LANG_NEW"), true }));
				VulcanRTFuncs.Functions.AAdd(aContextMenu, new Array(new Usual[] { MenuEditLevel, Language.GetLang("LANG_EDIT"), true }));
				VulcanRTFuncs.Functions.AAdd(aContextMenu, new Array(new Usual[] { MenuDeleteLevel, Language.GetLang("LANG_DELETE"), true }));
				
				result = aContextMenu;
				return result;
			}
		}
    }
}
