/*
 * Log record that adds item number and action columns to the common log fields. Load reads them
 * only if the base Load succeeds. The constructor lets the caller decide whether change list
 * columns are read.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vo.Library;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordSimple	: LogRecordNew {
		protected string cItemNo = "";
		protected string cAction = "";
		public LogRecordSimple(int nID, Project oProject, string cTableName, string cLogName, bool lUseChangeList) : base (nID, oProject, cTableName, cLogName) {
			this.lUseChangeList = lUseChangeList;
		}

		public virtual string Action {
			get {
				return cAction;
			}
		}

		public virtual string ItemNo {
			get {
				return cItemNo;
			}
		}

		public override bool Load(SQLQuery oQuery) {
			bool result;
			// On success, item_no and action are read from the same row. Otherwise false is
			// returned and both keep their empty defaults.
			if (base.Load(oQuery)) {
				cItemNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("item_no"));
				cAction = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("action"));
				result = true;
			} else {
				result = false;
			}
			return result;
		}
	}
}
