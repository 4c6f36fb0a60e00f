/*
 * Keeps a text note for one GUI cache element, owned by either a project or a room level, and
 * saves it with an insert, update or delete depending on its state. Subclasses set cNoteTable,
 * cRoomLevelIdAttribute and aRoomLevelIdParams, which name the note table, its owner column and
 * the owner value. Setting Note marks the record changed, and an empty note marks it for deletion,
 * which the next Save carries out.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Library;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.View;
using Vo.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class FunctionProgramElementNote
	: DBRecord
	{
		// Properties section
		protected string cNote = "";
		protected string cFlagNo = "";
		protected string cGroupNo = "";
		protected string cGroupElementNo = "";
		protected Array aRoomLevelIdParams;
		protected string cNoteTable = "";
		protected string cRoomLevelIdAttribute = "";

		public virtual string CacheElementNo
		{ 
			get
			{
				string cCacheElementNo;
				cCacheElementNo = cFlagNo + cGroupNo + cGroupElementNo;
				return cCacheElementNo;
			}
		}

		public FunctionProgramElementNote(int nId, Project oProject, string cFlagNo, string cGroupNo, string cGroupElementNo) : base(nId, oProject)
		{
			this.cFlagNo = cFlagNo;
			this.cGroupNo = cGroupNo;
			this.cGroupElementNo = cGroupElementNo;
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lRet;
			nID = oQuery.FieldGetByName("id").FromDBToInt();
			// The owner value is read from whichever column cRoomLevelIdAttribute names, so that
			// attribute must be set before Load runs.
			Array aLoadedIdParams = new Array(new Usual[]{oQuery.FieldGetByName(cRoomLevelIdAttribute)});
			aRoomLevelIdParams = aLoadedIdParams;
			cNote = oQuery.FieldGetByName("note").FromDBToString();
			cFlagNo = oQuery.FieldGetByName("flag_no").FromDBToString();
			cGroupNo = oQuery.FieldGetByName("group_no").FromDBToString();
			cGroupElementNo = oQuery.FieldGetByName("group_element_no").FromDBToString();
			lRet = true;
			return lRet;
		}

		public virtual string Note
		{ 
			get
			{
				string retVal;
				retVal = cNote;
				return retVal;
			}
			set
			{
				if ((value != cNote) ? true : false)
				{
					cNote = value;
					lHasChanged = true;
					// Clearing the note deletes it on the next Save; setting text again before
					// saving cancels that.
					if ((Empty(cNote)) ? true : false)
					{
						lDeleted = true;
					}
					else
					{
						lDeleted = false;
					}
				}
			}
		}

		public override bool Save()
		{
			bool lRet;
			SQLQuery oQuery;
			if ((lNew) ? true : false)
			{
				// A new note that is still empty is never inserted; it is only marked deleted.
				if ((Empty(cNote)) ? true : false)
				{
					lDeleted = true;
					lRet = true;
				}
				else
				{
					Array aSeqParams = new Array(new Usual[]{( Usual )$"{cNoteTable}_id_seq"});
					oQuery = new SQLQuery(oProject.Connection,"SELECT nextval(?)",aSeqParams);
					if ((!(oQuery.Success) ? 1 : 0) != 0)
					{
						oQuery.Close();
						lRet = false;
					}
					else
					{
						// The sequence name is the note table name plus _id_seq.
						nID = (int) oQuery.FieldGet(1);
						oQuery.Close();
						// The owner value is merged in front of the other parameters to match the
						// column order, which puts the owner column first.
						oQuery = new SQLQuery(oProject.Connection,$"INSERT INTO {cNoteTable}({cRoomLevelIdAttribute}, id, note, flag_no, group_no, group_element_no) VALUES (?,?,?,?,?,?)",aRoomLevelIdParams.ArrayMerge(new Array(new Usual[]{nID,cNote,cFlagNo,cGroupNo,cGroupElementNo})),false);
						if ((!(oQuery.Success) ? 1 : 0) != 0)
						{
							oQuery.Close();
							lRet = false;
						}
						else
						{
							oQuery.Close();
							lNew = false;
							lRet = true;
						}
					}
				}
			}
			else
			{
				if ((lDeleted) ? true : false)
				{
					oQuery = new SQLQuery(oProject.Connection,$"DELETE FROM {cNoteTable} WHERE id = ?",new Array(new Usual[]{nID}),false);
					if ((!(oQuery.Success) ? 1 : 0) != 0)
					{
						oQuery.Close();
						lRet = false;
					}
					else
					{
						oQuery.Close();
						// After a delete the record counts as new again, so a later non-empty note
						// is inserted with a fresh id.
						lNew = true;
						lDeleted = false;
						lHasChanged = false;
						lRet = true;
					}
				}
				else
				{
					if ((lHasChanged) ? true : false)
					{
						// Only the note text is updated; the flag and group columns keep what the
						// insert wrote.
						oQuery = new SQLQuery(oProject.Connection,$"UPDATE {cNoteTable} SET note=? WHERE id=?",new Array(new Usual[]{cNote,nID}),false);
						if ((!(oQuery.Success) ? 1 : 0) != 0)
						{
							oQuery.Close();
							lRet = false;
						}
						else
						{
							oQuery.Close();
							lHasChanged = false;
							lRet = true;
						}
					}
					else
					{
						lRet = true;
					}
				}
			}
			return lRet;
		}
	}
}
