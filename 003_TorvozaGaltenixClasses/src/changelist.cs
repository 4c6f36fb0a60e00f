/*
 * Represents one change_list row. Load fills the fields from a given query, or fetches the row by
 * id. Save inserts (sequence id, insert, then reload), deletes or updates according to the flags.
 * LogNote is kept only in memory.
 */
using System;
using System.Runtime.InteropServices;
using Domain;
using Vulcan;
using Vo.Library;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Library;
using VulcanRTFuncs;
using Functions = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class Changelist : DBRecord
	{
		/// <summary>
		/// Created and CreatedBy are filled only by Load and never written by Save.
		/// </summary>
		protected string cCreatedBy = "";
		protected string cCreated = "";
		protected string cDescription = "";
		protected string cLogNote = "";

		public Changelist(int nId, Torvoza.Galtenix.Classes.Project oProject) : base(nId, oProject)
		{
		}

		public virtual string  Description
		{
			get
			{

				return cDescription;
			}

			set
			{
				// Only a real change marks the record dirty.
				if (!Functions.StrEquals(this.cDescription, value))
				{
					this.lHasChanged = true;
					this.cDescription = value;
				}

			}
		}

		public virtual string  Created
		{
			get
			{

				return this.cCreated;
			}
		}

		public virtual string  CreatedBy
		{
			get
			{

				return this.cCreatedBy;
			}
		}

		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			bool lNewConnection = false;
			// With no query given, it opens and closes its own; a query passed in by the caller is
			// read and left open.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT * FROM change_list WHERE id = ?", new __Array(new __Usual[]{this.nID}), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false; // Query failed, probably not executed
				}
				lNewConnection = true;
			}
			this.nID = Functions.FromDBToInt(oQuery.FieldGetByName("id"));
			this.cName = Functions.FromDBToString(oQuery.FieldGetByName("name"));
			this.cDescription = Functions.FromDBToString(oQuery.FieldGetByName("description"));
			this.cCreated = Functions.FromDBToString(oQuery.FieldGetByName("created"));
			this.cCreatedBy = Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
			if (lNewConnection)
			{
				oQuery.Close();
			}
			return true;
		}

		public virtual string  LogNote
		{
			get
			{

				return this.cLogNote;
			}

			set
			{
				this.cLogNote = value;
			}
		}

		public override bool Save()
		{

			Vo.Library.SQLQuery oQuery;
			if (this.lNew)
			{
				// Get next id:
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[]{"change_list_id_seq"}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				// The id comes from the sequence before the insert, so the insert and the reload
				// both use it.
				this.nID = ((Int32)(oQuery.FieldGet(1)));
				oQuery.Close();
				// Insert into table:
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "INSERT INTO change_list(id, name, description) VALUES (?,?,?)", new __Array(new __Usual[]{this.nID, this.cName, this.cDescription}), true);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();

				// Load new data from server:
				this.Load(null);
				this.lNew = false;
			}
			else if (this.lDeleted)
			{
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "DELETE FROM change_list WHERE id = ?", new __Array(new __Usual[]{this.nID}), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();

				lDeleted = false;
				lHasChanged = false;
			}
			else if (this.lHasChanged)
			{
				// Only name and description are written; created and created_by are left
				// untouched.
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "UPDATE change_list SET name=?, description=? WHERE id=?", new __Array(new __Usual[]{this.cName, this.cDescription, this.nID}),
false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				lHasChanged = false;
			}
			// With nothing new, deleted or changed, Save succeeds without touching the database.
			return true;
		}
	}
}
