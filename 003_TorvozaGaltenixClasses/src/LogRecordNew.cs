/*
 * Holds one loaded log row whose note and change list can be edited and written back. Load copies
 * the row's columns into fields and clears lHasChanged. The Comment and ChangeList setters set
 * lHasChanged only when the value differs. Save then runs an UPDATE of note, and of change_list
 * when change lists are used, on the row matched by its id.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vo.Library;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordNew	: DBRecord {
		protected string cWhat = "";
		protected string cComment = "";
		protected DateTime oWhen;
		protected string cUser = "";
		protected string cOldValue = "";
		protected string cNewValue = "";
		protected string cLogName = "";
		protected int nChangelistId;
		protected string cChangelistName = "";
		protected string cTable = "";
		protected bool lUseChangeList;
		public LogRecordNew(int nID, Project oProject, string cTableName, string cLogName) : base(nID, oProject) {
			cTable = cTableName;
			this.cLogName = cLogName;
			lUseChangeList = true;
		}

		/// <summary>
		/// An empty value clears the change list only if one is set, so id 0 stays 0 without
		/// marking a change. A value with a different ID copies its ID and Name.
		/// </summary>
		public virtual Changelist ChangeList {
			set {
				if (Empty(Vulcan.__Usual.op_Implicit(value))) {
					if (!Empty(nChangelistId)) {
						lHasChanged = true;
						nChangelistId = 0;
						cChangelistName = "";
					}
				} else if (nChangelistId != value.ID) {
					lHasChanged = true;
					nChangelistId = value.ID;
					cChangelistName = value.Name;
				}
			}
		}

		public virtual string ChangelistName {
			get {
				return cChangelistName;
			}
		}

		public virtual string LogName {
			get {
				return cLogName;
			}
		}

		public virtual string NewValue {
			get {
				return cNewValue;
			}
		}

		public virtual string What {
			get {
				return cWhat;
			}
		}

		public virtual string Comment {
			get {
				return cComment;
			}
			set {
				// StrEquals is used so that assigning an equal string does not mark the record for
				// saving.
				if (!global::Library.Functions.StrEquals(value, cComment)) {
					lHasChanged = true;
					cComment = value;
				}
			}
		}

		public override bool Load(SQLQuery oQuery) {
			cWhat = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("field"));
			cComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
			oWhen = oQuery.FieldGetDateTimeByName("time");
			cUser = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username"));
			
			cOldValue = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("old_value"));
			cNewValue = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("new_value"));
			
			// change_list and cl_name are read only when lUseChangeList is true. The constructor
			// sets it true, and LogRecordSimple may set it false.
			if (lUseChangeList) {
				nChangelistId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("change_list"));
				cChangelistName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("cl_name"));
			}
			// Clearing the flag last means freshly loaded values never count as edits.
			lHasChanged = false;
			return true;
		}

		public virtual string OldValue {
			get {
				return cOldValue;
			}
		}

		public override bool Save() {
			return Save(cTable, "id");
		}

		public virtual bool Save(string table, string idColumn) {
			bool result;
			var cSQL = "";
			// Nothing is written without a table name and a non-empty id. This case is logged and
			// returns false.
			if (Empty (table) || Empty (nID)) {
				global::Library.Functions.DebugOutput("ERROR - unable to save. Empty table or id",table,nID);
				result = false;
			} else if (!lHasChanged) {
				result = true;
			} else {
				cSQL = "UPDATE " + table + " SET note=? ";
				var aParams = new Vulcan.__Array(new Vulcan.__Usual[] {cComment});
				// One entry per parameter, in order. For example, note, change_list and id give
				// {true, true, false}.
				Vulcan.__Array aYearFoldersParamTypes = new Vulcan.__Array(new Vulcan.__Usual[] {true, false});
				if (this.lUseChangeList) {
					cSQL += ", change_list=? ";
					AAdd(aParams, nChangelistId);
					aYearFoldersParamTypes = new Vulcan.__Array(new Vulcan.__Usual[] {true, true, false});
				}
				// The id is added last because its ? comes last in the statement.
				cSQL += " WHERE " + idColumn + "=?";
				AAdd(aParams, nID);
				
				var oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, aYearFoldersParamTypes);
		
				// The query is closed on both paths, and the result reflects only Success.
				if (!oQuery.Success) {
					oQuery.Close();
					result = false;
				} else {
					oQuery.Close();
					result = true;
				}
			}
			return result;
		}

		public virtual string User {
			get {
				return cUser;
			}
		}

		public virtual DateTime When {
			get {
				return oWhen;
			}
		}

		public virtual string WhenFormatted {
			get {
				// Format f is the current culture's full date with short time.
				return oWhen.ToString("f");
			}
		}
	}
}
